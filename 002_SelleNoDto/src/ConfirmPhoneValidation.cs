/*
 * Ties a user id and phone number to an int SMS code, which cannot keep leading zeros.
 */
using System;

namespace SelleNo.Dto
{
    public class ConfirmPhoneValidation : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public string PhoneNumber { get; set; }
        public int SmsCode { get; set; }
    }
}
