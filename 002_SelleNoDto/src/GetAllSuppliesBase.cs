/*
 * ContractsInfo maps customer codes to bill types; dictionary keys are unique, so each CodCliente
 * appears with only one BillType.
 */
using JalbeTra;
using System;
using System.Collections.Generic;

namespace SelleNo.Dto
{
    public class GetAllSuppliesBase
    {
        public Guid UserId { get; set; }
        public Dictionary<int, BillTypes> ContractsInfo { get; set; }
    }
}
