/*
 * Holds one Contract reference, which stays null unless something assigns it.
 */
namespace SelleNo.Dto
{
    public class AddContractToCustomerResponse
    {
        public Contract Contract { get; set; }
    }
}
