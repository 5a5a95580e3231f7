using JalbeTra;

namespace App_ElleVel.Models
{
    /// <summary>
    /// A supply as the screens show it: the service's fields (filled by ConvertTo) plus the
    /// address text.
    /// </summary>
    public class BaseSupply : SelleNo.Dto.BaseSupply, IBaseSupply
    {
        public bool IsGas => BillType == BillTypes.Gas;

        /// <summary>
        /// The address followed by the city, or the address alone when the city is missing.
        /// </summary>
        public string SupplyFormattedAddress => string.IsNullOrWhiteSpace(SupplyCity) ? SupplyAddress : $"{SupplyAddress}, {SupplyCity}";
    }
}
