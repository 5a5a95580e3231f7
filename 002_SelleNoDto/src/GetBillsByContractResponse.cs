/*
 * Holds a List of Bill with no initializer, so it is null until assigned, not an empty list.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetBillsByContractResponse
    {
        public List<Bill> Bills { get; set; }
    }
}
