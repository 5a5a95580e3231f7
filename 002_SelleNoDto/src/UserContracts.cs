/*
 * Carries only a user id; IReturn names UserContractsResponse as the reply type.
 */
using System;
using ServiceStack;

namespace SelleNo.Dto
{
    public class UserContracts : IReturn<UserContractsResponse>
    {
        public Guid UserId { get; set; }
    }
}
