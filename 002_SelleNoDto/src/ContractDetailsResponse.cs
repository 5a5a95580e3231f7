/*
 * Holds one Contract, which stays null unless something assigns it.
 */
namespace SelleNo.Dto
{
    public class ContractDetailsResponse
    {
        public Contract Contract { get; set; }
    }
}
