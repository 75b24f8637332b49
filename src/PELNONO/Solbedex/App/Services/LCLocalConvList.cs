/*
 * Response returning two separate lists beside a status flag and message: conveyance rows and
 * miscellaneous rows. A conveyance row records date, city, route, purpose, arranger, mode,
 * distance, rate, amount and vehicle. A misc row holds only a particular and an amount. Both kinds
 * carry a support document name and a file path, and every value is a string.
 */
using System.Collections.Generic;

namespace PELNONO.Solbedex.App.Services
{
    public class LCLocalConvList
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<LCLocalConvRes> LCLocalConvRes { get; set; }
        public List<LCLocalConvMiscRes> LCLocalConvMiscRes { get; set; }
    }
    public class LCLocalConvRes
    {
        public string ID { get; set; }
        public string Date { get; set; }
        public string City { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Purpose { get; set; }
        public string ArrangedBy { get; set; }
        public string Mode { get; set; }
        /// <summary>
        /// KM, rate and amount arrive as separate strings; nothing here ties Amount to KM times
        /// RatePerKM.
        /// </summary>
        public string KM { get; set; }
        public string RatePerKM { get; set; }
        public string Amount { get; set; }
        public string VehicleNo { get; set; }
        public string SupportDocument { get; set; }
        public string FilePath { get; set; }
    }
    public class LCLocalConvMiscRes
    {
        public string ID { get; set; }
        public string Particular { get; set; }
        public string Amount { get; set; }
        public string SupportDocument { get; set; }
        public string FilePath { get; set; }
    }
}
