/*
 * Holds a single SelfReading, which stays null unless assigned.
 */
namespace SelleNo.Dto
{
    public class GetLastSelfReadingResponse
    {
        public SelfReading Reading { get; set; }
    }
}
