/*
 * A status flag and message wrap a list of GHLocationList entries, each a location ID and name
 * held as strings.
 */
using System.Collections.Generic;

namespace PELNONO.Solbedex.App.Services
{
    public class GHLocationRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<GHLocationList> GHLocationList { get; set; }
    }
    public class GHLocationList
    {
        public string LocationID { get; set; }
        public string LocationName { get; set; }
    }
}
