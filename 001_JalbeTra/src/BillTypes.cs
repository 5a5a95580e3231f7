/*
 * Lists the bill kinds with values 1 to 3. Each member carries the same Italian label in
 * CustomDescription and in Display, so both kinds of attribute reader get identical text.
 */
using System.ComponentModel.DataAnnotations;


namespace JalbeTra
{
    /// <summary>
    /// No member is 0, so default(BillTypes) has no name, and GetEnumDescription on it throws.
    /// </summary>
    public enum BillTypes
    {
		[CustomDescription(Name = "Gas Naturale")]
        [Display(Name = "Gas Naturale")]
        Gas = 1,

		[CustomDescription(Name = "Energia Elettrica")]
        [Display(Name = "Energia Elettrica")]
        Energy = 2,

		[CustomDescription(Name = "Teleriscaldamento")]
        [Display(Name = "Teleriscaldamento")]
        Tele = 3,
    }
}
