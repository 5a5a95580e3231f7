/*
 * Sealed, and carries only the Token inherited from TokenObj.
 */
namespace SelleNo.Dto
{
    public sealed class ValidateRegistrationByEmailRequest : TokenObj
    {
    }
}
