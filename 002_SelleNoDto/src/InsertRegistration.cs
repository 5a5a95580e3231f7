namespace SelleNo.Dto
{
    /// <summary>
    /// New account data; fields valid for private or business users depend on IsPrivate.
    /// </summary>
    public class InsertRegistration
    {
        /// <summary> Username dell'utente deve essere un numero di telefono della lunghezza di 10 cifre. Per definire le validazioni da utilizzare per la verifica del formato e l'univocità del valore comunque
        /// utilizzare la stored procedure “sp_UtentiIns”. </summary>
        public string Username { get; set; }
        /// <summary> Password dell'utente. Per definire le validazioni da utilizzare per la verifica del formato e dell'univocità del valore utilizzare la stored procedure “sp_UtentiIns”</summary>
        public string Password { get; set; }
        /// <summary> Nome dell'utente.  Per definire le validazioni da utilizzare per la verifica del formato e l'univocità del valore comunque
        /// utilizzare la stored procedure “sp_UtentiIns”. </summary>
        public string Name { get; set; }
        /// <summary> Cognome </summary>
        public string Surname { get; set; }
        /// <summary> Stato della variabile per gestire l'utente come Privato o Business  </summary>
        public bool IsPrivate { get; set; }
        /// <summary> Codice fiscale (16 caratteri alfanumerici)  </summary>
        public string CF { get; set; }
        /// <summary> Partita iva (11 cifre) </summary>
        public string Vat { get; set; }
        /// <summary> Ragione sociale  </summary>
        public string BusinessName { get; set; }
        /// <summary> Recapito email di 254 caratteri al massimo, generalmente sarà uguale all'username </summary>
        public string Email { get; set; }
        /// <summary> Recapito telefonico di 10 cifre che può essere o non essere uguale all'Username </summary>
        public string PhoneNumber { get; set; }
        /// <summary> Stato della variabile per gestire la ricezione o meno del consenso a ricevere pubblicità o comunicazioni pubblicitarie  </summary>
        public bool Advertising { get; set; }
        /// <summary>
        /// Optional customer code, checkable beforehand through ValidateCustomerCodeRequest.
        /// </summary>
        public string CustomerCode { get; set; }
    }
}
