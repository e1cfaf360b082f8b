/*
 * Models a reply wrapper whose data lists product summary rows, each with a category, a contractor
 * id, the linked dealer's code and name, and two consumed-volume figures with TY and LY suffixes.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class DAO_ProductSummary_Response
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<ProductSummary_List> data { get; set; }
    }
    public class ProductSummary_List
    {
        public MetaData_ProductSummary __metadata { get; set; }
        public string ID { get; set; }
        public string ZZALP { get; set; }
        public string ProductCategory { get; set; }
        public string Contractor_ID { get; set; }
        /// <summary>
        /// Volumes are strings; parse them before summing or comparing, as text order differs from
        /// numeric order.
        /// </summary>
        public string VolumeConsumed_TY { get; set; }
        public string VolumeConsumed_LY { get; set; }
        public string LinkedDealer_Code { get; set; }
        public string LinkedDealer_Name { get; set; }
    }

    public class MetaData_ProductSummary
    {
        public string type { get; set; }
        public string uri { get; set; }
    }

}
