using System;

namespace SelleNo.Dto
{
    /// <summary>
    /// Lists the contracts linked to an account.
    /// </summary>
    public class UserContracts
    {
        public Guid UserId { get; set; }
    }
}
