/*
 * Selects one bill by year, number, bill type and CodCliente for a user. IReturn binds
 * ServiceStack typed clients to DownloadBillPdfResponse as the reply.
 */
using System;
using JalbeTra;
using ServiceStack;

namespace SelleNo.Dto
{
    public class DownloadBillPdf : IReturn<DownloadBillPdfResponse>
    {
        public Guid UserId { get; set; }
        public int BillYear { get; set; }
        public int BillNumber { get; set; }
        public BillTypes BillType { get; set; }
        public int CodCliente { get; set; }
    }
}
