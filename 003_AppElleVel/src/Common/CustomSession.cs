using System;

namespace App_ElleVel.Common
{
    /// <summary>
    /// The signed-in user, built from the authentication response.
    /// </summary>
    public class CustomSession
    {
        public string UserAuthId { get; set; }
        public string DisplayName { get; set; }
        public string UserAuthName { get; set; }
        public DallerixIdUserData UserData { get; set; }
        public Guid DallerixIDUserId { get; set; }
    }
}
