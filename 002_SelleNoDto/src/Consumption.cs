/*
 * Two decimal totals; the consumption responses use it as the value keyed by DateTime.
 */
namespace SelleNo.Dto
{
    public class Consumption
    {
        public decimal Total { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
