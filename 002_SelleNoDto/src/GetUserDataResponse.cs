using System;
using System.Collections.Generic;

namespace SelleNo.Dto
{
    /// <summary>
    /// Personal data of the account, plus the terms tied to it.
    /// </summary>
    public class GetUserDataResponse
    {
        /// <summary> Partita Iva </summary>
        public string Vat { get; set; }

        /// <summary> Passaporto </summary>
        public string Passport { get; set; }

        /// <summary> Carta d'identita </summary>
        public string IdentityCard { get; set; }

        /// <summary> Codice fiscale </summary>
        public string CF { get; set; }

        /// <summary> Provincia in cui viene attuato il recapito </summary>
        public string HomeProvince { get; set; }

        /// <summary> CAP </summary>
        public string HomeZip { get; set; }

        /// <summary> Comune di residenza </summary>
        public string HomeCity { get; set; }

        /// <summary> Via di residenza </summary>
        public string HomeAddress { get; set; }

        /// <summary> Provini di nascita </summary>
        public string BirthProvince { get; set; }

        /// <summary> CAP di nascita </summary>
        public string BirthZip { get; set; }

        /// <summary> Comune di nascita </summary>
        public string BirthCity { get; set; }

        /// <summary> Data di nascita </summary>
        public DateTime? BirthDate { get; set; }

        /// <summary> Cognome </summary>
        public string Surname { get; set; }

        /// <summary> Nome </summary>
        public string Name { get; set; }

        /// <summary> Ragione sociale </summary>
        public string BusinessName { get; set; }

        /// <summary> Utente bloccato? </summary>
        public bool IsBanned { get; set; }

        /// <summary> EMail verificata </summary>
        public bool EmailVerified { get; set; }

        /// <summary> Email </summary>
        public string Email { get; set; }

        /// <summary> Recapito verificato </summary>
        public bool PhoneVerified { get; set; }

        /// <summary> Numero di recapito </summary>
        public string PhoneNumber { get; set; }

        /// <summary> Username </summary>
        public string Username { get; set; }

        /// <summary> UserId </summary>
        public Guid UserId { get; set; }

        /// <summary> Stato della variabile per gestire l'utente come Privato o Business </summary>
        public bool? IsPrivate { get; set; }

        /// <summary> Stato della variabile per gestire la ricezione o meno del consenso a ricevere pubblicità o comunicazioni pubblicitarie  </summary>
        public bool Advertising { get; set; }

        /// <summary>
        /// Terms with their version and whether this user accepted them.
        /// </summary>
        public List<GenericTerms> Terms { get; set; }
    }
}
