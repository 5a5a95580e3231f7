using System;

namespace SelleNo.Dto
{
    public class LoginResponse
    {
        /// <summary>
        /// Identifier used by the other requests to address this account.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Null when the account has no linked second identifier.
        /// </summary>
        public Guid? ElleVelUserId { get; set; }

        /// <summary>
        /// Account data returned on sign-in, including verification flags and personal details.
        /// </summary>
        public string Username { get; set; }

        /// <summary> Recapito telefonico di 10 cifre.  </summary>
        public string PhoneNumber { get; set; }

        /// <summary> Stato della variabile per la verifica del recapito telefonico dell'utente </summary>
        public bool PhoneVerified { get; set; }

        /// <summary> Recapito email di 254 caratteri al massimo </summary>
        public string Email { get; set; }

        /// <summary> Stato della variabile per la verifica del recapito email dell'utente </summary>
        public bool EmailVerified { get; set; }

        /// <summary> Stato della variabile per l'esclusione degli utenti </summary>
        public bool IsBanned { get; set; }

        /// <summary> Ragione sociale </summary>
        public string BusinessName { get; set; }

        /// <summary> Nome </summary>
        public string Name { get; set; }

        /// <summary> Cognome </summary>
        public string Surname { get; set; }

        //Date of birth
        public DateTime? BirthDate { get; set; }

        //Comune di nascita
        public string BirthCity { get; set; }

        //Cap of birth
        public string BirthZip { get; set; }

        //Provinca di nascita
        public string BirthProvince { get; set; }

        /// <summary> Via di residenza </summary>
        public string HomeAddress { get; set; }

        /// <summary> residenza della city </summary>
        public string HomeCity { get; set; }

        /// <summary> CAP relativo alla City di residenza </summary>
        public string HomeZip { get; set; }

        /// <summary> Provincia relativa alla city di residenza </summary>
        public string HomeProvince { get; set; }

        /// <summary> Codice fiscale (16 caratteri alfanumerici) </summary>
        public string CF { get; set; }

        /// <summary> Carta d'identità (9 caratteri alfanumerici) </summary>
        public string IdentityCard { get; set; }

        /// <summary> Passaporto </summary>
        public string Passport { get; set; }

        /// <summary> Partita iva (11 cifre) </summary>
        public string Vat { get; set; }

        /// <summary> Stato della variabile per gestire l'utente come Privato o Business </summary>
        public bool? IsPrivate { get; set; }

        /// <summary> Stato della variabile per gestire la ricezione o meno del consenso a ricevere pubblicità o comunicazioni pubblicitarie  </summary>
        public bool Advertising { get; set; }
    }
}
