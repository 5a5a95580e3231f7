/*
 * Flat view of one contract: its customer code and bill type, owning user, holder identity, home,
 * contract and billing addresses, bill flags, preferred supply, and auto-read period.
 * ContractDetailsResponse and AddContractToCustomerResponse each return one, and
 * UserContractsResponse returns a list.
 */
using JalbeTra;
using System;

namespace SelleNo.Dto
{
    public class Contract
    {
        public int CodCliente { get; set; }
        public BillTypes BillType { get; set; }
        public Guid UserId { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string BusinessName { get; set; }
        /// <summary>
        /// IsBusiness is a plain bool, while the user data classes use a nullable IsPrivate
        /// instead.
        /// </summary>
        public bool IsBusiness { get; set; }
        public string HomeAddress { get; set; }
        public string HomeCity { get; set; }
        public string HomeZip { get; set; }
        public string HomeProvince { get; set; }
        //Bolletta domiciliata da conto corrente
        public bool RidActive { get; set; }
        //Visualizzazione dettaglio attiva
        public bool? Dettaglio { get; set; }
        public bool OnlineBill { get; set; }
        /// <summary>
        /// DateOnlineBill is nullable, so it can be missing even when OnlineBill is set;
        /// SetOnlineBills changes the same OnlineBill flag.
        /// </summary>
        public DateTime? DateOnlineBill { get; set; }
        public string ContractBusinessName { get; set; }
        public string ContractAddress { get; set; }
        public string ContractCity { get; set; }
        public string BillingBusinessName { get; set; }
        public string BillingAddress { get; set; }
        public string BillingCity { get; set; }
        /// <summary>
        /// BillsPaid is a single flag for the whole contract, not a per-bill value.
        /// </summary>
        public bool BillsPaid { get; set; }
        public string PreferredSupplyAddress { get; set; }
        public string PreferredSupplyCity { get; set; }
        /// <summary>
        /// SupplyCount is a plain int, so zero is also what an unset value reads as.
        /// </summary>
        public int SupplyCount { get; set; }
        //Data rilevazione letture automaticamente
        public DateTime? AutoReadDate { get; set; }
        //Inizio periodo di letture automaticamente
        public DateTime? AutoReadPeriodStart { get; set; }
        /// <summary>
        /// Pairs with AutoReadPeriodStart; both are nullable, so either end of the period may be
        /// missing.
        /// </summary>
        public DateTime? AutoReadPeriodEnd { get; set; }
        //Tipologia di mercato: 'Tutelato' o 'Libero' per gas
        public string MarketType { get; set; }
    }
}
