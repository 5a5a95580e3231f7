/*
 * Identifies a self reading by service code and a long Id, the same type as SelfReading.Id.
 */
namespace SelleNo.Dto
{
    public class DeleteSelfReading : IHasReturnVoid
    {
        public int CodServizio { get; set; }
        public long Id { get; set; }
    }
}
