/*
 * Picks one supply by CodServizio within a CodCliente and Type for the user; BaseSupply.Preferred
 * is the related nullable flag.
 */
using JalbeTra;
using System;

namespace SelleNo.Dto
{
    public class SetPreferredSupply : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
        public int CodServizio { get; set; }
        public BillTypes Type { get; set; }
    }
}
