/*
 * Carries one email string; ExistEmailResponse holds the matching Exists flag.
 */
namespace SelleNo.Dto
{
    public class ExistEmail
    {
        public string Email { get; set; }
    }
}
