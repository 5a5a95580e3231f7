/*
 * Sets the OnlineBill flag for one contract, keyed by user, CodCliente and BillType; Contract
 * exposes the same OnlineBill field.
 */
using JalbeTra;
using System;

namespace SelleNo.Dto
{
    public class SetOnlineBills : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
        public BillTypes BillType { get; set; }
        public bool OnlineBill { get; set; }
    }
}
