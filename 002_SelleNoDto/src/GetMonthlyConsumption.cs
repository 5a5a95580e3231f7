/*
 * Unlike GetContractConsumption, it also names a CodServizio and calls the bill type BillType
 * rather than Type. The reply is the same kind of date-to-Consumption map.
 */
using System;
using JalbeTra;

namespace SelleNo.Dto
{
    public class GetMonthlyConsumption
    {
        public Guid UserId { get; set; }
        public int CodServizio { get; set; }
        public DateTime Period { get; set; }
        public bool FetchWithNoData { get; set; }
        public int CodCliente { get; set; }
        public BillTypes BillType { get; set; }
    }
}
