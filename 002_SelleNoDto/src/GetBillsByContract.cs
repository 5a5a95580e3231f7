/*
 * Picks one contract of the given user by CodCliente and BillType.
 */
using System;
using JalbeTra;

namespace SelleNo.Dto
{
    public class GetBillsByContract
    {
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
        public BillTypes BillType { get; set; }
    }
}
