/*
 * The list is typed as GasContractSupply, exposing gas fields as well as the base ones.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetGasSuppliesResponse
    {
        public List<GasContractSupply> Supplies { get; set; }
    }
}
