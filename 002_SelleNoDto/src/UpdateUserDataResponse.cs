using System;

namespace SelleNo.Dto
{
    /// <summary>
    /// Personal data as stored after the update.
    /// </summary>
    public class UpdateUserDataResponse
    {
        //Partita Iva
        public string Vat { get; set; }

        //Passaporto
        public string Passport { get; set; }

        //Carta d'identita
        public string IdentityCard { get; set; }

        //Codice fiscale
        public string CF { get; set; }

        //Provincia abitata
        public string HomeProvince { get; set; }

        //CAP
        public string HomeZip { get; set; }

        //Comune di residenza
        public string HomeCity { get; set; }

        //Via di residenza
        public string HomeAddress { get; set; }

        //Provini di nascita
        public string BirthProvince { get; set; }

        //CAP di nascita
        public string BirthZip { get; set; }

        //Comune di nascita
        public string BirthCity { get; set; }

        //Data di nascita
        public DateTime? BirthDate { get; set; }

        //Cognome
        public string Surname { get; set; }

        //Nome
        public string Name { get; set; }

        //Ragione sociale
        public string BusinessName { get; set; }

        //Utente bloccato?
        public bool IsBanned { get; set; }

        //EMail verificata
        public bool EmailVerified { get; set; }

        //Email
        public string Email { get; set; }

        //Recapito verificato
        public bool PhoneVerified { get; set; }

        //Numero di recapito
        public string PhoneNumber { get; set; }

        //Username
        public string Username { get; set; }

        //UserId
        public Guid UserId { get; set; }

        

        /// <summary> Stato della variabile per gestire l'utente come Privato o Business. In caso venga passato a null 
        /// significa che l'utente deve essere eliminato </summary>
        public bool? IsPrivate { get; set; }

        /// <summary> Stato della variabile per gestire la ricezione o meno del consenso a ricevere pubblicità o comunicazioni pubblicitarie  </summary>
        public bool Advertising { get; set; }
    }
}
