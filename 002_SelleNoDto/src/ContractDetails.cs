/*
 * Selects one contract by user id and CodCliente; IReturn lets ServiceStack clients deserialize
 * the reply as ContractDetailsResponse.
 */
using System;
using ServiceStack;

namespace SelleNo.Dto
{
    public class ContractDetails : IReturn<ContractDetailsResponse>
    {
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
    }
}
