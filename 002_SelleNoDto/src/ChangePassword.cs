/*
 * Carries a user id, an API token, and the old and new password strings, all plain settable
 * properties.
 */
using System;

namespace SelleNo.Dto
{
    public class ChangePassword : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public string Apitoken { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
