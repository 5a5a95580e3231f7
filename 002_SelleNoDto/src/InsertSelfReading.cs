/*
 * Carries a reading Value as a long for a user's service and customer codes; SelfReading stores
 * Value as a long as well.
 */
using System;

namespace SelleNo.Dto
{
    public class InsertSelfReading : IHasReturnVoid
    {
        public Guid UserId { get; set; }
        public int CodServizio { get; set; }
        public int CodCliente { get; set; }
        public long Value { get; set; }
    }
}
