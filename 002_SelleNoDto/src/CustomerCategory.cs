/*
 * Category entry of bill type, integer code and description text; GetCustomerCategoriesResponse
 * holds a list of these.
 */
using JalbeTra;

namespace SelleNo.Dto
{
    public class CustomerCategory
    {
        public BillTypes BillType { get; set; }
        public int Code { get; set; }
        public string Description { get; set; }
    }
}
