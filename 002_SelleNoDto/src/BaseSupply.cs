/*
 * Common supply fields, inherited by the gas, energy and tele supply classes.
 * GetAllSuppliesBaseResponse lists supplies through this base type, so only these fields are
 * guaranteed on every entry.
 */
using JalbeTra;
using System;

namespace SelleNo.Dto
{
    public class BaseSupply
    {
        public int CodServizio { get; set; }
        public int CodCliente { get; set; }
        public BillTypes BillType { get; set; }
        public DateTime? ActivationDate { get; set; }
        public Guid UserId { get; set; }
        public string SupplyAddress { get; set; }
        public string SupplyCity { get; set; }
        public string ContractName { get; set; }
        /// <summary>
        /// Preferred and IsActive are nullable, so null stays distinct from false; ActivationDate
        /// above may likewise be absent.
        /// </summary>
        public bool? Preferred { get; set; }
        public bool? IsActive { get; set; }
        public decimal SupplyDeposit { get; set; }
    }
}
