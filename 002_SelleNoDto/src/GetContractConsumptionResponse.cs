/*
 * Maps DateTime keys to Consumption totals; keys are unique, so there is at most one entry per
 * date.
 */
using System;
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetContractConsumptionResponse
    {
        public Dictionary<DateTime, Consumption> Consumptions { get; set; }
    }
}
