/*
 * Plain bill record whose two computed properties turn the bill type into a three-letter code and
 * the billing dates into an upper-case month label, using the current culture's month
 * abbreviations.
 */
using JalbeTra;
using System;

namespace App_ElleVel.Models
{
    public class Bill
    {
        public int CodCliente { get; set; }
        public string BillTypeString
        {
            get
            {
                // Each known BillTypes value maps to a fixed code, and any other value yields an
                // empty string rather than throwing.
                switch (BillType)
                {
                    case BillTypes.Gas:
                        return "GAS";
                    case BillTypes.Energy:
                        return "ENE";
                    case BillTypes.Tele:
                        return "TLR";
                    default:
                        return string.Empty;
                }
            }
        }
        public BillTypes BillType { get; set; }
        public int BillYear { get; set; }
        public int BillNumber { get; set; }
        public decimal Amount { get; set; }
        public decimal? TotalConsumption { get; set; }
        public string PdfName { get; set; }
        public bool RidActive { get; set; }
        public bool? Payed { get; set; }
        public bool? Dettaglio { get; set; }
        public DateTime? DatePayed { get; set; }
        public DateTime DeadlineDate { get; set; }
        public DateTime EmissionDate { get; set; }
        public DateTime? TotalPeriodFrom { get; set; }
        public DateTime? TotalPeriodTo { get; set; }
        public string TotalPeriod
        {
            get
            {
                // Without a period start, the label falls back to the emission month plus the last
                // two digits of BillYear, so an emission in May with BillYear 2023 gives MAY23
                // under an English culture.
                if (TotalPeriodFrom.HasValue)
                {
                    // When the start and end months differ, both ends are printed, so 15 Jan 2024
                    // to 14 Mar 2024 gives "JAN24 - MAR24"; when they match, a single label is
                    // returned.
                    if (TotalPeriodFrom.Value.Month != TotalPeriodTo.Value.Month)
                        return $"{TotalPeriodFrom.Value.ToString("MMMyy").ToUpper()} - {TotalPeriodTo.Value.ToString("MMMyy").ToUpper()}";
                    else return TotalPeriodFrom.Value.ToString("MMMyy").ToUpper();
                }
                else return $"{EmissionDate.ToString("MMM").ToUpper()}{BillYear.ToString().Substring(2, 2)}";
            }
        }
        public int ServicesCount { get; set; }
    }
}
