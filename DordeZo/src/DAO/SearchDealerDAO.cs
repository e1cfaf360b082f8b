/*
 * Models a response with status, message and a list of result rows. Each row holds a metadata
 * object with type and uri plus string identifier and name fields. The list stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class ResultDAO_RES_SearchDealer
    {
        public MetaDataOfSearchDealer __metadata { get; set; }
        public string ID { get; set; }
        public string MANDT { get; set; }
        public string PARTNER { get; set; }
        public string RLTYP { get; set; }
        public string MC_NAME1 { get; set; }
    }

    public class DAO_RES_SearchDealer
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<ResultDAO_RES_SearchDealer> data { get; set; }
    }

    public class MetaDataOfSearchDealer
    {
        public string type { get; set; }
        public string uri { get; set; }
    }
}
