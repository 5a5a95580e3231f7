/*
 * Adds a delivery point and an int consumption to BaseSupply, where the gas and energy supplies
 * use decimal consumption values.
 */
namespace SelleNo.Dto
{
    public class TeleContractSupply : BaseSupply
    {
        public int? ProgressiveYearConsumption { get; set; }
        public string DeliveryPoint { get; set; }
    }
}
