/*
 * User id and phone number, the same fields ConfirmPhoneValidation carries besides SmsCode.
 */
using System;

namespace SelleNo.Dto
{
    public class SendPinAgain : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public string PhoneNumber { get; set; }
    }
}
