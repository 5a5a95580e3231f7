/*
 * Names the user and the contract by CodCliente plus BillType, the same pair used by
 * GetBillsByContract and SetOnlineBills.
 */
using JalbeTra;
using System;

namespace SelleNo.Dto
{
    public class DissociateContractFromUser : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
        public BillTypes BillType { get; set; }
    }
}
