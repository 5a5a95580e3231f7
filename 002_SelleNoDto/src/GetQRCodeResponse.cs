/*
 * Holds a single Code string, which stays null unless set.
 */
namespace SelleNo.Dto
{
    public class GetQRCodeResponse
    {
        public string Code { get; set; }
    }
}
