/*
 * User id, phone number and int SMS code, the same fields ConfirmPhoneValidation carries.
 */
using System;

namespace SelleNo.Dto
{
    public class ValidateRegistrationByPhone
    {
        public Guid UserId { get; set; }
        public string PhoneNumber { get; set; }
        public int SmsCode { get; set; }
    }
}
