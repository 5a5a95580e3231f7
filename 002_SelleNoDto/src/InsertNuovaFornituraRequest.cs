using JalbeTra;
using System;

namespace SelleNo.Dto
{
    /// <summary>
    /// Asks for a new supply point.
    /// </summary>
    public class InsertNuovaFornituraRequest : IHasReturnVoid
    {
        public string Apitoken { get; set; }
        public Guid UserId { get; set; }
        public BillTypes BillType { get; set; }
        /// <summary>se indirizzo + cap + localita + provincia sono vuoti si presume che ci sia la stessa fornitura del precedente intestatario</summary>
        public string NuovaFornituraIndirizzo { get; set; }
        /// <summary>
        /// Left empty with the other address fields to keep the previous holder's supply.
        /// </summary>
        public string NuovaFornituraCap { get; set; }
        public string NuovaFornituraLocalita { get; set; }
        public string NuovaFornituraProv { get; set; }

        /// <summary> intestatario  nuovo intestatario in caso di subentro  </summary>
        public string Intestatario { get; set; }
        /// <summary>
        /// Current provider of the supply, if any.
        /// </summary>
        public string FornitoreAttuale { get; set; }
        /// <summary> Riscaldamento o Cottura  Impostare il valore del tipo di uso, per vedere i valori possibili guardare la tabella Tab_UsoGas      </summary>
        public int TipologiaUso { get; set; }
        /// <summary> recapito telefonico della persona, per non dipendere da quello dell’utente </summary>
        public string Telefono { get; set; }
        /// <summary> email della persona, per non dipendere da quello dell’utente </summary>
        public string Email { get; set; }
    }
}
