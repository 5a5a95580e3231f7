/*
 * Result of a customer code check, holding an IsSuccess flag and an Error text.
 */
namespace SelleNo.Dto
{
    public class ValidateCustomerCodeResponse
    {
        public bool IsSuccess { get; set; }
        public string Error { get; set; }

        /// <summary>
        /// The parameterless constructor marks success and leaves Error null.
        /// </summary>
        public ValidateCustomerCodeResponse()
        {
            IsSuccess = true;
        }

        /// <summary>
        /// This constructor leaves IsSuccess at its default of false, so a failure needs only the
        /// message.
        /// </summary>
        public ValidateCustomerCodeResponse(string error) 
        {
            this.Error = error;
        }
    }
}
