/*
 * Models a reply wrapper whose data lists dealer rows, each with contractor, dealer, city, role
 * and a start and end date, all as strings.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class DAO_RES_DealerSelection
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<DatumDAO_RES_DealerSelection> data { get; set; }
    }

    public class DatumDAO_RES_DealerSelection
    {
        public MetaDataOfDealerSelection __metadata { get; set; }
        public string ID { get; set; }
        public string CONTRACTOR { get; set; }
        public string DEALER { get; set; }
        public string DEALER_NAME { get; set; }
        public string CITY { get; set; }
        public string ROLE { get; set; }
        public string START_DATE { get; set; }
        public string END_DATE { get; set; }
    }

    /// <summary>
    /// Carries only type and uri, with no id field, unlike the other metadata records.
    /// </summary>
    public class MetaDataOfDealerSelection
    {
        public string type { get; set; }
        public string uri { get; set; }
    }
}
