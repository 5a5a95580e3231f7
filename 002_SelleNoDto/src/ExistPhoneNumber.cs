/*
 * Carries one phone number string; ExistPhoneNumberResponse holds the matching flag.
 */
namespace SelleNo.Dto
{
    public class ExistPhoneNumber
    {
        public string PhoneNumber { get; set; }
    }
}
