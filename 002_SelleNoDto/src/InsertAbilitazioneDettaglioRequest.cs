/*
 * Sets the detail flag for one contract, given by CodCliente and BillType, with an API token.
 * DettaglioAbilitato is a plain bool, while Contract.Dettaglio is nullable.
 */
using JalbeTra;
using System;

namespace SelleNo.Dto
{
    public class InsertAbilitazioneDettaglioRequest : IHasReturnVoid
    {
        public string Apitoken { get; set; }
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
        public BillTypes BillType { get; set; }
        public bool DettaglioAbilitato { get; set; }
    }
}
