/*
 * Same Bill list shape as the by-contract and by-user responses, and it is null until assigned.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetBillsByKeysResponse
    {
        public List<Bill> Bills { get; set; }
    }
}
