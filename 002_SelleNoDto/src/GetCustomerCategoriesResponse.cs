/*
 * List of CustomerCategory entries, which is null until set.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetCustomerCategoriesResponse
    {
        public List<CustomerCategory> Categories { get; set; }
    }
}
