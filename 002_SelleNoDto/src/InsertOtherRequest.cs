using JalbeTra;
using System;

namespace SelleNo.Dto
{
    /// <summary>
    /// Generic technical request; contact details are given apart from the account's.
    /// </summary>
    public class InsertOtherRequest : IHasReturnVoid
    {
        /// <summary>
        /// Token and user id identify the requesting account.
        /// </summary>
        public string Apitoken { get; set; }
        public Guid UserId { get; set; }
        public BillTypes BillType { get; set; }
        /// <summary> nome e cognome </summary>
        public string Nominativo { get; set; }
        /// <summary> se è impresa </summary>
        public string RagioneSociale { get; set; }
        /// <summary> recapito telefonico della persona, per non dipendere da quello dell’utente </summary>
        public string Telefono { get; set; }
        /// <summary> email della persona, per non dipendere da quello dell’utente </summary>
        public string Email { get; set; }
        /// <summary> tabella RichiesteTecniche_Tipo. Serve per usare la tabella unica e risolvere le due volte in cui al momento è dicitura testuale</summary>
        public TechnicalRequestType RequestType { get; set; }
    }

    
}
