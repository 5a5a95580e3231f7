/*
 * A user id and a service code select the reading.
 */
using System;

namespace SelleNo.Dto
{
    public class GetLastSelfReading
    {
        public Guid UserId { get; set; }
        public int CodServizio { get; set; }
    }
}
