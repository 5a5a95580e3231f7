/*
 * List of Contract, which is null until assigned.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class UserContractsResponse
    {
        public List<Contract> Contracts { get; set; }
    }
}
