/*
 * Covers the whole user, with no contract or service code, only Period and the flag.
 */
using System;

namespace SelleNo.Dto
{
    public class GetUserConsumption
    {
        public Guid UserId { get; set; }
        public DateTime Period { get; set; }
        public bool FetchWithNoData { get; set; }
    }
}
