using System;
using System.Collections.Generic;

namespace SelleNo.Dto
{
    /// <summary>
    /// Fetches only the bills listed by their keys.
    /// </summary>
    public class GetBillsByKeys
    {
        //Sono le informazioni per il riferimento univoco della bolletta
        //Serve a tutti per accedere direttamente e velocemente alle bollette che gli interessano
        public Guid UserId { get; set; }
        /// <summary>
        /// Each key picks one bill by year, number and type.
        /// </summary>
        public List<BillPaymentInfo> Keys { get; set; }
    }
}
