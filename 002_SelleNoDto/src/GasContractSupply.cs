/*
 * Adds gas fields to BaseSupply: meter number, typologies, delivery point, yearly consumption and
 * the current auto-read state.
 */
namespace SelleNo.Dto
{
    public class GasContractSupply : BaseSupply
    {
        public string MeasurerNumber { get; set; }
        public string CustomerTypology { get; set; }
        public string UseTypology { get; set; }
        public string DeliveryPoint { get; set; }
        public string REMICode { get; set; }
        public decimal? PreviousYearConsumption { get; set; }
        public decimal? ProgressiveYearConsumption { get; set; }
        /// <summary>
        /// Auto-read date, value, status and period are all nullable, so a supply with no auto read
        /// leaves them null.
        /// </summary>
        public System.DateTime? AutoReadDate { get; set; }
        public long? AutoReadValue { get; set; }
        /// <summary>
        /// AutoReadRequestStatus is a raw nullable int, not the RequestStatus enum that SelfReading
        /// uses.
        /// </summary>
        public int? AutoReadRequestStatus { get; set; }
        public System.DateTime? AutoReadPeriodStart { get; set; }
        public System.DateTime? AutoReadPeriodEnd { get; set; }
        public string AutoReadGroup { get; set; }
    }
}
