/*
 * Maps numeric payment authorization response codes to Italian labels. Success is 0, and the
 * refusals are grouped in the 100s and 200s. 888 marks a pending result, and the 900s cover
 * transaction, format and issuer errors. Only the codes listed here have names.
 */
using System.ComponentModel.DataAnnotations;

namespace JalbeTra
{
	/// <summary>
	/// Casting any other number gives an unnamed value, and GetEnumDescription on that value throws
	/// from First, as with code 103.
	/// </summary>
	public enum SetefiResponseCode
	{
		/// <summary>
		/// Only CustomDescription is present here, so Display-based readers find no label on these
		/// members.
		/// </summary>
		[CustomDescription(Name = "Transazione Autorizzata")]
		TranskOk = 0,

        [CustomDescription(Name = "Autorizzazione Negata (Generico)")]
		GenericError = 100,

        [CustomDescription(Name = "Carta Scaduta o Data Scadenza Invalida")]
        CardInvalid = 101,

        [CustomDescription(Name = "Sospetta Frode")]
        Frode = 102,

        [CustomDescription(Name = "Carta non Valida")]
        InvalidCard = 104,

        [CustomDescription(Name = "Numero Tentativi PIN Superato")]
        MaxPin = 106,

        [CustomDescription(Name = "Merchant non Valido")]
        InvalidMerchand = 109,

        [CustomDescription(Name = "Importo non Valido")]
        InvalidAmount = 110,

        [CustomDescription(Name = "Numero Carta non Valido")]
        InvalidCardNumber = 111,

        [CustomDescription(Name = "Funzione Richiesta non Supportata")]
        NotSupported = 115,

        [CustomDescription(Name = "Disponibilità Insufficiente")]
        MoneyNotAvailable = 116,

        [CustomDescription(Name = "Codice Segreto Errato")]
        InvalidCode = 117,

        [CustomDescription(Name = "Carta Inesistente")]
        CardNotExist = 118,

        [CustomDescription(Name = "Operazione non Permessa al Titolare Carta")]
        InvalidOp = 119,

        [CustomDescription(Name = "Operazione non Permessa al Terminale")]
        InvalidOpTerminal = 120,

        [CustomDescription(Name = "Limite Importo Superato")]
        Amountexceeded = 121,

        /// <summary>
        /// OpForbidden and OpForbidden2 share this label, and so do Frode and FrodSuspect and
        /// FakeCard and FakeCardSuspect. GetValueFromDescription returns whichever member of each
        /// pair reflection lists first.
        /// </summary>
        [CustomDescription(Name = "Operazione non Permessa")]
        OpForbidden = 122,

        [CustomDescription(Name = "Numero Pagamenti Superato")]
        PaymentNumberExceeded = 123,

        [CustomDescription(Name = "Operazione non Permessa")]
        OpForbidden2 = 124,

        [CustomDescription(Name = "Carta Inattiva")]
        InactiveCard = 125,

        [CustomDescription(Name = "PIN Block Invalido")]
        InvalidPin = 126,

        [CustomDescription(Name = "Sospetta Carta Contraffatta")]
        FakeCard = 129,

        [CustomDescription(Name = "Errore Wallet")]
        WalletError = 182,

        [CustomDescription(Name = "Autorizzazione Negata")]
        AuthForbid = 200,

        [CustomDescription(Name = "Sospetta Frode")]
        FrodSuspect = 202,

        [CustomDescription(Name = "Carta Limitata")]
        CardLimit = 204,

        [CustomDescription(Name = "Carta Smarrita")]
        CardLost = 208,

        [CustomDescription(Name = "Carta Rubata")]
        CardStolen = 209,

        [CustomDescription(Name = "Sospetta Carta Contraffatta")]
        FakeCardSuspect = 210,

        /// <summary>
        /// Pending is the one label not in Italian, so searching by "Pending" text resolves through
        /// the CustomDescription and not the member name.
        /// </summary>
        [CustomDescription(Name = "Pending")]
        Pending = 888,

        [CustomDescription(Name = "Transazione Invalida")]
        InvalidTrans = 902,

        [CustomDescription(Name = "Transazione Ripetuta")]
        RepeatedTrans = 903,

        [CustomDescription(Name = "Errore di Formato")]
        FormatError = 904,

        [CustomDescription(Name = "Cutover in Corso")]
        Cutover = 906,

        [CustomDescription(Name = "Malfunzionamento Emittente")]
        Emittenterror = 907


	}
}
