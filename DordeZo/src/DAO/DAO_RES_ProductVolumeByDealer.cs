/*
 * Models a reply wrapper whose data lists per-dealer product rows, each with a metadata record of
 * id, uri and type.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class DAO_RES_ProductVolumeByDealer
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<ProductVolumeDealerList> data { get; set; }
    }

    public class ProductVolumeDealerList
    {
        public MetaDataOfVolumeDealerList __metadata { get; set; }
        public string DealerBp { get; set; }
        public string Dealer { get; set; }
        public string Prod { get; set; }
        /// <summary>
        /// Salevol, Tranvol and Prodfactor are strings, so any calculation from them needs parsing
        /// first.
        /// </summary>
        public string Salevol { get; set; }
        public string Tranvol { get; set; }
        public string Prodfactor { get; set; }
    }

    public class MetaDataOfVolumeDealerList
    {
        public string id { get; set; }
        public string uri { get; set; }
        public string type { get; set; }
    }
}
