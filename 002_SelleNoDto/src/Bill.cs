using JalbeTra;

namespace SelleNo.Dto
{
    /// <summary>
    /// One bill; year, number and type together identify it.
    /// </summary>
    public class Bill
    {
        public int CodCliente { get; set; }
        /// <summary>
        /// Plain int here, while requests use the BillTypes enum.
        /// </summary>
        public int BillType { get; set; }
        public string Username { get; set; }
        public System.Guid UserId { get; set; }
        public int BillYear { get; set; }  // Anno della bolletta
        public int BillNumber { get; set; }  // Numero
        public decimal Amount { get; set; }  // Importo
        public decimal? TotalConsumption { get; set; }  // consumo totale nel periodo
        public string PdfName { get; set; }  // il nome del pdf;  '0.pdf'  se non esiste , 'privato/bussiness.pdf'  per i generici pdf che non cambiano in base al cliente
        public bool RidActive { get; set; }  // Bolletta domiciliata da conto corrente
        public bool? Payed { get; set; }  // Pagata
        public System.DateTime? DatePayed { get; set; }  
        public System.DateTime DeadlineDate { get; set; }  
        public System.DateTime EmissionDate { get; set; }  
        public System.DateTime? TotalPeriodFrom { get; set; }  // Periodo di emissione
        public System.DateTime? TotalPeriodTo { get; set; }  // Periodo di emissione
        public int ServicesCount { get; set; }  
        public bool? Dettaglio { get; set; }  
    }
}
