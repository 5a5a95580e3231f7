/*
 * SmsCode is an int, so a code's leading zeros are lost; the request also carries the phone number
 * and the new password.
 */
namespace SelleNo.Dto
{
    public class ConfirmPasswordResetByPhone : IHasReturnVoid
    {
        public int SmsCode { get; set; }
        public string PhoneNumber { get; set; }
        public string NewPassword { get; set; }
    }
}
