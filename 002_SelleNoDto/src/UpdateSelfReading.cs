/*
 * Same service code and long Id as DeleteSelfReading, plus the new long Value.
 */
namespace SelleNo.Dto
{
    public class UpdateSelfReading : IHasReturnVoid
    {
        public int CodServizio { get; set; }
        public long Value { get; set; }
        public long Id { get; set; }
    }
}
