using System;

namespace App_ElleVel.Models
{
    /// <summary>
    /// Gas supply with its self-reading window and the last reading entered.
    /// </summary>
    public class GasContractSupply : BaseSupply
    {
        public DateTime? AutoReadDate { get; set; }
        public long? AutoReadValue { get; set; }
        public DateTime? AutoReadPeriodStart { get; set; }
        public DateTime? AutoReadPeriodEnd { get; set; }

        /// <summary>
        /// The window holds today and no reading has been entered in it yet.
        /// </summary>
        public bool IsTimeToAutoRead => IsWindowOpen && !HasReadingInWindow;

        /// <summary>
        /// The window holds today and a reading was already entered in it, so a new one replaces
        /// it.
        /// </summary>
        public bool OverrideAutoRead => IsWindowOpen && HasReadingInWindow;

        // Whole days: the window is open from its first to its last day included.
        private bool IsWindowOpen => AutoReadPeriodStart?.Date <= DateTime.Today && DateTime.Today <= AutoReadPeriodEnd?.Date;

        private bool HasReadingInWindow => AutoReadDate >= AutoReadPeriodStart?.Date;
    }
}
