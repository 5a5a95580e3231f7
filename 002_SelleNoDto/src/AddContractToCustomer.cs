/*
 * Data holder pairing a user Guid with a QR code string; CodCliente is nullable, so it may be left
 * out.
 */
using System;

namespace SelleNo.Dto
{
    public class AddContractToCustomer
    {
        public Guid UserId { get; set; }
        public string QRcode { get; set; }
        public int? CodCliente { get; set; }
    }
}
