namespace SelleNo.Dto
{
    /// <summary>
    /// Token per la gestione dell'autorizzazione delle API. Questo valore andrà storicizzato da loro e restituito nella prossima chiamata 
    /// 15. “ConfermaValidazionePhone_POST” (Confermo il PIN ricevuto tramite sms)
    /// </summary>
    public class ValidateRegistrationByPhoneResponse
    {
        /// <summary>
        /// Must be stored by the caller and sent with later calls.
        /// </summary>
        public string ApiVerificationToken { get; set; }
    }


}
