using ServiceStack;

namespace App_ElleVel.Common
{
    /// <summary>
    /// The authentication response with the account's personal data.
    /// </summary>
    public class CustomAuthResponse : AuthenticateResponse
    {
        public DallerixIdUserData UserData { get; set; }
    }
}
