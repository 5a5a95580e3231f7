/*
 * Exists defaults to false when the property is never set.
 */
namespace SelleNo.Dto
{
    public class ExistEmailResponse
    {
        public bool Exists { get; set; }
    }
}
