/*
 * Lists the request lifecycle states with values 0 to 6. Each member's CustomDescription and
 * Display share one label, so GetValueFromDescription and GetEnumDescription round-trip to the
 * same member.
 */
using System.ComponentModel.DataAnnotations;

namespace JalbeTra
{
    /// <summary>
    /// The labels differ from the member names, so looking up by the English member name, for
    /// example "Inprogress", throws ArgumentException.
    /// </summary>
    public enum RequestStatus
    {

        /// <summary>
        /// Because New is 0, it is also the value of any status field left unset.
        /// </summary>
        [CustomDescription(Name = "Inserita")]
        [Display(Name = "Inserita")] 
        New = 0,//inserita

        [CustomDescription(Name = "InLavorazione")]
        [Display(Name = "InLavorazione")]
        Inprogress = 1,//in lavorazione

        [CustomDescription(Name = "Inviata a ditributore")]
        [Display(Name = "Inviata a ditributore")]
        SentToDistributionCompany = 2,//inviata a distributore

        [CustomDescription(Name = "Conclusa")]
        [Display(Name = "Conclusa")]
        Ended = 3,//conclusa

        [CustomDescription(Name = "Annullata")]
        [Display(Name = "Annullata")]
        Canceled = 4,//annullata

        [CustomDescription(Name = "Annullata dal distributore")]
        [Display(Name = "Annullata dal distributore")]
        CanceledByDistributionCompany = 5,//Annullata dal distributore

        /// <summary>
        /// This is the last member, so its value 6 is the highest defined status.
        /// </summary>
        [CustomDescription(Name = "Accertamento delibera 4004 negativo")]
        [Display(Name = "Accertamento delibera 4004 negativo")]
        AccertamentoDelibera4004Negativo = 6

    }
}
