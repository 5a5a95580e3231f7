/*
 * Carries only an email string.
 */
namespace SelleNo.Dto
{
    public class RecoverOldCredential:IHasReturnVoid
    {
        public string Email { get; set; }
    }
}
