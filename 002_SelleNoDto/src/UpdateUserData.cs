using System;

namespace SelleNo.Dto
{
    /// <summary>
    /// Full set of personal data to save; a null IsPrivate means the account is to be deleted.
    /// </summary>
    public class UpdateUserData
    {
        /// <summary>
        /// Both token and user id identify the account being changed.
        /// </summary>
        public string ApiToken { get; set; }
        public Guid UserId { get; set; }

        /// <summary> Ragione sociale, opzionale in quanto il flag IsPrivate è null </summary>
        public string BusinessName { get; set; }

        /// <summary> Nome, opzionale in quanto il flag IsPrivate è true </summary>
        public string Name { get; set; }

        /// <summary> Cognome, opzionale in quanto il flag IsPrivate è true </summary>
        public string Surname { get; set; }

        //Date of birth
        public DateTime? BirthDate { get; set; }
        //Comune di nascita
        public string BirthCity { get; set; }
        //Cap of birth
        public string BirthZip { get; set; }
        //Provinca di nascita
        public string BirthProvince { get; set; }

        /// <summary> Via di residenza, opzionale in quanto il flag IsPrivate è true </summary>
        public string HomeAddress { get; set; }

        /// <summary> residenza della city, opzionale in quanto il flag IsPrivate è true </summary>
        public string HomeCity { get; set; }

        /// <summary> CAP relativo alla City di residenza, opzionale in quanto il flag IsPrivate è true </summary>
        public string HomeZip { get; set; }

        /// <summary> Provincia relativa alla city di residenza, opzionale in quanto il flag IsPrivate è true </summary>
        public string HomeProvince { get; set; }

        /// <summary> Codice fiscale (16 caratteri alfanumerici)  opzionale in quanto il flag IsPrivate è null </summary>
        public string CF { get; set; }

        //Carta d'identità
        public string IdentityCard { get; set; }
        //Passaporto
        public string Passport { get; set; }

        /// <summary> Partita iva (11 cifre) opzionale in quanto il flag IsPrivate è true </summary>
        public string Vat { get; set; }

        /// <summary> Stato della variabile per gestire l'utente come Privato o Business. In caso venga passato a null 
        /// significa che l'utente deve essere eliminato </summary>
        public bool? IsPrivate { get; set; }

        /// <summary> Stato della variabile per gestire la ricezione o meno del consenso a ricevere pubblicità o comunicazioni pubblicitarie  </summary>
        public bool? Advertising { get; set; }
    }
}
