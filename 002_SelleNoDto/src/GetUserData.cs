/*
 * Carries an API token, a user id and a nullable ElleVelUserid; IReturn ties the request to
 * GetUserDataResponse.
 */
using System;
using ServiceStack;

namespace SelleNo.Dto
{
    public class GetUserData : IReturn<GetUserDataResponse>
    {
        public string ApiToken { get; set; }
        public Guid UserId { get; set; }
        public Guid? ElleVelUserid { get; set; }
    }
}
