/*
 * Holds one Exists flag, which is false by default.
 */
namespace SelleNo.Dto
{
    public class ExistUsernameResponse
    {
        public bool Exists { get; set; }
    }
}
