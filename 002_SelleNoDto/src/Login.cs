/*
 * Holds plain username and password strings.
 */
namespace SelleNo.Dto
{
    public class Login
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
