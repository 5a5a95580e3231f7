/*
 * Lists UserOnline entries, each holding a username and its last login time.
 */
using System;
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetUserSessionsResponse
    {
        public List<UserOnline> Users { get; set; }
    }

    /// <summary>
    /// LastLogin is a non-nullable DateTime, so an unset value reads as DateTime.MinValue.
    /// </summary>
    public class UserOnline
    {
        public string Username { get; set; }
        public DateTime LastLogin { get; set; }
    }
}
