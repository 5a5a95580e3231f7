using System;

namespace SelleNo.Dto
{
    /// <summary>
    /// Reads one contract by customer code.
    /// </summary>
    public class ContractDetails
    {
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
    }
}
