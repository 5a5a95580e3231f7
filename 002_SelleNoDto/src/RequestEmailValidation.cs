/*
 * Carries a user id, the email address to validate and an API token.
 */
using System;

namespace SelleNo.Dto
{
    public class RequestEmailValidation : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public string Email { get; set; }
        public string ApiToken { get; set; }
    }
}
