/*
 * Consumption for one contract, chosen by CodCliente and bill type, around a DateTime Period;
 * FetchWithNoData is a plain flag that the monthly and user variants also carry.
 */
using System;
using JalbeTra;

namespace SelleNo.Dto
{
    public class GetContractConsumption
    {
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
        public DateTime Period { get; set; }
        public BillTypes Type { get; set; }
        public bool FetchWithNoData { get; set; }
    }
}
