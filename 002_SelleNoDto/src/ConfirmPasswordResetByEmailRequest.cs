/*
 * Same shape as TokenObj, carrying only the inherited Token; unlike the email-validation class, it
 * is not sealed.
 */
namespace SelleNo.Dto
{
    public class ConfirmPasswordResetByEmailRequest : TokenObj
    {
    }
}
