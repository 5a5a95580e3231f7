/*
 * Carries only a user id, with no contract or bill-type filter.
 */
using System;

namespace SelleNo.Dto
{
    public class GetBillsByUser
    {
        public Guid UserId { get; set; }
    }
}
