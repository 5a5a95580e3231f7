using JalbeTra;
using System;

namespace App_ElleVel.Models
{
    /// <summary>
    /// A contract of the account as the screens show it: the service's fields (filled by
    /// ConvertTo) plus the texts and the self-reading flag the views bind.
    /// </summary>
    public class Contract : SelleNo.Dto.Contract
    {
        /// <summary>
        /// A gas contract whose self-reading window holds today and has no reading entered in it yet,
        /// as for its gas supplies; a window with an unset end is never open.
        /// </summary>
        public bool IsTimeToAutoread => BillType == BillTypes.Gas && AutoReadPeriodStart?.Date <= DateTime.Today && DateTime.Today <= AutoReadPeriodEnd?.Date
            && !(AutoReadDate >= AutoReadPeriodStart?.Date);

        public string PickerContract => $"{CodCliente} - {PreferredSupplyFormattedAddress}";

        public string BillTypeDescription => BillType.GetEnumDescription();

        public string PreferredSupplyFormattedAddress => string.IsNullOrWhiteSpace(PreferredSupplyCity) ? PreferredSupplyAddress : $"{PreferredSupplyAddress}, {PreferredSupplyCity}";
    }
}
