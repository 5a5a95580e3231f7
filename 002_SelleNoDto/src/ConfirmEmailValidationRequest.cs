/*
 * Adds nothing to TokenObj, so its only data is the inherited Token string.
 */
namespace SelleNo.Dto
{
    public sealed class ConfirmEmailValidationRequest : TokenObj
    {
    }
}
