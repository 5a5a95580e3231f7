/*
 * Has no properties, so this request carries no filter.
 */
namespace SelleNo.Dto
{
    public class GetCustomerCategories
    {
    }
}
