/*
 * Phone counterpart of RequestEmailValidation: a user id, a phone number and an API token.
 */
using System;

namespace SelleNo.Dto
{
    public class RequestPhoneValidation : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public string PhoneNumber { get; set; }
        public string ApiToken { get; set; }
    }
}
