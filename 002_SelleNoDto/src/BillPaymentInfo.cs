/*
 * Bill key of year, number and bill type; GetBillPaymentUrl and GetBillsByKeys carry lists of it.
 */
using JalbeTra;

namespace SelleNo.Dto
{
    public class BillPaymentInfo
    {
        public int BillYear { get; set; }
        public int BillNumber { get; set; }
        public BillTypes BillType { get; set; }
    }
}
