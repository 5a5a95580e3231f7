/*
 * UserId is a string here, not a Guid as in most other classes.
 */
namespace SelleNo.Dto
{
    public class ValidateRegistrationByEmailResponse
    {
        public string UserId { get; set; }
    }
}
