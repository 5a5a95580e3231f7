namespace SelleNo.Dto
{
    /// <summary>
    /// Result of a payment sent back by the payment gateway.
    /// </summary>
    public class BillPaymentNotify
    {
        /// <summary> Numero di transazione. Dato alfanumerico lungo max 20 caratteri </summary>
        public string PaymentId { get; set; }

        /// <summary> Esito del tentativo di pagamento. I possibili valori che hai Result sono
        /// “AUTHORIZED” Transazione autorizzata, “DENIED” Transazione rifiutata e “ERROR” Transazione contenente errori. </summary>
        public string Result { get; set; }

        /// <summary> Codice di risposta fornito da Payment Gateway 
        ///<para> LE RISPOSTE POSSIBILI PER IL BANK TRANSFER SONO 00, GW00, XP00  </para></summary>
        public string ResponseCode { get; set; }

        /// <summary> Codice di autorizzazione rilasciato da Payment Gateway da associare allo ResponseCode </summary>
        public string AuthorizationCode { get; set; }

        /// <summary> Codice univoco della transazione sul SistemaEcommerce </summary>
        public string MerchantOrderid { get; set; }

        /// <summary> Codice di riferimento utente </summary>
        public string Rrn { get; set; }

        /// <summary> Circuito di appartenenza dello strumento di pagamento, esempio VISA, MASTERCARD, AMEX, BANCONTACT, MAESTRO </summary>
        public string CardType { get; set; }

        /// <summary> Data di scadenza della carta </summary>
        public string CardExpiryDate { get; set; }

        /// <summary> Custom field </summary>
        public string CustomField { get; set; }

        /// <summary> Genera da SecurePayingILekSecurID e utilizzato da the merchant per eseguire la convarida delle notifiche </summary>
        public string SecurityToken { get; set; }

        /// <summary> Codice Errore nel caso la transazione fosse andata in messaggio di Errore </summary>
        public string ErrorCode { get; set; }

        /// <summary> Descrizione Errore nel caso la transazione fosse andata in messaggio di Errore </summary>
        public string ErrorMessage { get; set; }
    }
}
