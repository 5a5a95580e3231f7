/*
 * Unlike the email and phone checks, this one declares its reply type through
 * IReturn<ExistUsernameResponse>.
 */
using ServiceStack;

namespace SelleNo.Dto
{
    public class ExistUsername : IReturn<ExistUsernameResponse>
    {
        public string Username { get; set; }
    }
}
