/*
 * Uses the same user id and service code pair as GetLastSelfReading.
 */
using System;

namespace SelleNo.Dto
{
    public class GetSelfReadings
    {
        public Guid UserId { get; set; }
        public int CodServizio { get; set; }
    }
}
