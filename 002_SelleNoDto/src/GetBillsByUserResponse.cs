/*
 * Bills has no initializer, so it starts null.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetBillsByUserResponse
    {
        public List<Bill> Bills { get; set; }
    }
}
