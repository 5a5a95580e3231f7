/*
 * The list is typed as TeleContractSupply rather than the base supply class.
 */
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetTeleSuppliesResponse
    {
        public List<TeleContractSupply> Supplies { get; set; }
    }
}
