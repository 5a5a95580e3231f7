/*
 * A user id plus CodCliente and the bill type, which is named Type here.
 */
using JalbeTra;
using System;

namespace SelleNo.Dto
{
    public class GetSuppliesBase
    {
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
        public BillTypes Type { get; set; }
    }
}
