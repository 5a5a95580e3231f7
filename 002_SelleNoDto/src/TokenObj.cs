/*
 * Base class holding one Token string; the email confirmation and validation requests derive from
 * it.
 */
namespace SelleNo.Dto
{
    public class TokenObj
    {
        public string Token { get; set; }
    }
}
