using System;
using System.Collections.Generic;
using ServiceStack;

namespace SelleNo.Dto
{
    /// <summary>
    /// Pays one or more bills at once; the gateway returns to SuccessUrl or ErrorUrl.
    /// </summary>
    public class GetBillPaymentUrl : IReturn<GetBillPaymentUrlResponse>
    {
        public Guid UserId { get; set; }
        public string ErrorUrl { get; set; }
        public string SuccessUrl { get; set; }

        /// <summary>
        /// Utilizzata per la gestione di uno o più bollette in contemporanea. 
        /// </summary>
        public List<BillPaymentInfo> BillsToPay { get; set; }
    }

}
