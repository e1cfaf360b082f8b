/*
 * Models a scan reply as a wrapper with status and message, whose data holds one detail record
 * that in turn nests a metadata record of id, uri and type. Every field is a string, so any codes
 * or numbers in it must be parsed by the caller.
 */
namespace DordeZo.DAO
{
    public class DAO_RES_BarCodeScan
    {
        public string status { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Holds a single record, not a list, and stays null when it is never set.
        /// </summary>
        public BarCodeScanDetails data { get; set; }

    }
    public class BarCodeScanDetails
    {
        public MetaDataOfBarCodeScan __metadata { get; set; }
        public string ImCntmobile { get; set; }
        public string ImScratchCode { get; set; }
        public string ImSource { get; set; }
        public string EvStatus { get; set; }
        public string EvTransFrom { get; set; }
        public string Type { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
        public string Message { get; set; }
        public string LogNo { get; set; }
        public string LogMsgNo { get; set; }
        public string MessageV1 { get; set; }
        public string MessageV2 { get; set; }
        public string MessageV3 { get; set; }
        public string MessageV4 { get; set; }
        public string Parameter { get; set; }
        public string Row { get; set; }
        public string Field { get; set; }
        public string System { get; set; }
    }

    public class MetaDataOfBarCodeScan
    {
        public string id { get; set; }
        public string uri { get; set; }
        public string type { get; set; }
    }

}
