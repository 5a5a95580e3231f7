using JalbeTra;
using System;

namespace SelleNo.Dto
{
    /// <summary>
    /// Asks to change the billing address or holder of a contract.
    /// </summary>
    public class InsertModificaAnagraficaRequest : IHasReturnVoid
    {
        public string Apitoken { get; set; }
        public Guid UserId { get; set; }
        public int CodCliente { get; set; }
        public BillTypes BillType { get; set; }
        /// <summary>vanno compilati i campi del nuovo indirizzo solo in questo caso </summary>
        public string NuovoRecapitoIndirizzo { get; set; }
        /// <summary>
        /// Filled only together with the new address.
        /// </summary>
        public string NuovoRecapitoCap { get; set; }
        public string NuovoRecapitoLocalita { get; set; }
        public string NuovoRecapitoProv { get; set; }

        //DATI della FORNITURA  e dell'INTESTATARIO

        /// <summary> intestatario  nuovo intestatario in caso di subentro  -->  SUBENTRO </summary>
        public string Nome { get; set; }
        /// <summary>
        /// New holder surname, used in a takeover.
        /// </summary>
        public string Cognome { get; set; }
    }
}
