/*
 * The element type is BaseSupply, so the list can hold objects of any of the derived supply
 * classes.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetAllSuppliesBaseResponse
    {
        public List<BaseSupply> Supplies { get; set; }
    }
}
