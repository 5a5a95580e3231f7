/*
 * Lists the contract option requests with values 1 to 3.
 */
using System.ComponentModel.DataAnnotations;


namespace JalbeTra
{
    /// <summary>
    /// Members carry only Display, so GetEnumDescription returns an empty string, and a description
    /// lookup matches member names.
    /// </summary>
    public enum ContractOptionsRequestType
    {
        [Display(Name = "Dominciliazione bancaria")]
        Domiciliazione = 1,

        [Display(Name = "Bolletta Online")]
        BollettaOnline = 2,

        [Display(Name = "Bolletta dettagliata")]
        BollettaDettagliata = 3,
    }
}
