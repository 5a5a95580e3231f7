/*
 * Holds a single bool, which is false by default when nothing assigns it.
 */
namespace SelleNo.Dto
{
    public class ExistPhoneNumberResponse
    {
        public bool Exists { get; set; }
    }
}
