/*
 * The PDF is carried as a byte array, so it is held whole in memory, together with its file name.
 */
using System;

namespace SelleNo.Dto
{
    public class DownloadBillPdfResponse
    {
        public byte[] BillPdf { get; set; }
        public String FileName { get; set; }
    }
}
