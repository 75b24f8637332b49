/*
 * A status flag and message wrap a list of LCCityRes entries, each a city ID and name held as
 * strings.
 */
using System.Collections.Generic;

namespace PELNONO.Solbedex.App.Services
{
    public class LCCityResList
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<LCCityRes> LCCityRes { get; set; }
    }
    public class LCCityRes
    {
        public string CityID { get; set; }
        public string CityName { get; set; }
    }
}
