/*
 * Lists the technical request kinds, numbered from 2 to 4.
 */
using System.ComponentModel.DataAnnotations;

namespace JalbeTra
{
    /// <summary>
    /// No member is 0 or 1. default(TechnicalRequestType), or any cast outside 2 to 4, has no name,
    /// so GetEnumDescription throws for it instead of returning empty.
    /// </summary>
    public enum TechnicalRequestType
    {
        [CustomDescription(Name = "Verifica gruppo misura")]
        [Display(Name = "Verifica gruppo misura")]
        VerificaGruppoMisura = 2,

        [CustomDescription(Name = "Aumento potenza contatore")]
        [Display(Name = "Aumento potenza contatore")]
        ModificaPotenza = 3,

        [CustomDescription(Name = "Spostamento contatore")]
        [Display(Name = "Spostamento contatore")]
        SpostamentoContatore = 4,
    }
}
