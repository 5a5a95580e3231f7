/*
 * Carries one CustomerCode string; IReturn declares ValidateCustomerCodeResponse as its reply.
 */
using ServiceStack;

namespace SelleNo.Dto
{
    public class ValidateCustomerCodeRequest : IReturn<ValidateCustomerCodeResponse>
    {
        public string CustomerCode { get; set; }
    }
}
