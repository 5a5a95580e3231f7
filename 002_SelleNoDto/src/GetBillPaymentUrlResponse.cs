/*
 * Holds one Url string, which stays null unless set.
 */
namespace SelleNo.Dto
{
    public class GetBillPaymentUrlResponse
    {
        public string Url { get; set; }
    }
}
