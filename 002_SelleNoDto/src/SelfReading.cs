/*
 * One meter self reading: a long value, its dates, a RequestStatus code, and the four GasService_
 * key fields that tie it to a service.
 */
using JalbeTra;
using System;

namespace SelleNo.Dto
{
    public class SelfReading
    {
        public long Value { get; set; }
        public DateTime Date { get; set; }
        public long Id { get; set; }
        public DateTime LastUpdate { get; set; }
        public DateTime DateInsert { get; set; }
        public RequestStatus StatusCode { get; set; }
        public int GasService_CodServizio { get; set; }
        public int GasService_CodCliente { get; set; }
        /// <summary>
        /// GasService_BillType is a raw int here, while Contract and the supply classes use the
        /// BillTypes enum.
        /// </summary>
        public int GasService_BillType { get; set; }
        public int GasService_CodAzienda { get; set; }
    }
}
