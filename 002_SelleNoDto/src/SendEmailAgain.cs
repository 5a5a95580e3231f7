/*
 * User id and email; IsAchange is a bool that stays false unless the caller sets it.
 */
using System;

namespace SelleNo.Dto
{
    public class SendEmailAgain : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public string Email { get; set; }
        public bool IsAchange { get; set; }
    }
}
