/*
 * Supplies are typed as EnergyContractSupply, so energy fields are available alongside the
 * BaseSupply ones.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetEnergySuppliesResponse
    {
        public List<EnergyContractSupply> Supplies { get; set; }
    }
}
