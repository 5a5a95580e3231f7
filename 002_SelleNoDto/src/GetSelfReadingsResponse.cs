/*
 * List of SelfReading, which is null until assigned rather than empty.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetSelfReadingsResponse
    {
        public List<SelfReading> Readings { get; set; }
    }
}
