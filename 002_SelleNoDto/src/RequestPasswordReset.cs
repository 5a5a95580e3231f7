/*
 * Carries both a phone number and an email string, and nothing in this class checks which one is
 * filled.
 */
namespace SelleNo.Dto
{
    public class RequestPasswordReset : IHasReturnVoid
    {
        //Uno dei due
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
    }
}
