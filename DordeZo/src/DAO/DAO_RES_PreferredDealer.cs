/*
 * Models a reply whose data is one record of Zaction, Zdealerid, Zzcno and Zresult plus a metadata
 * record; both record types are nested, so outside code names them through
 * DAO_RES_PreferredDealer.
 */
namespace DordeZo.DAO
{
    public class DAO_RES_PreferredDealer
    {
        public string status { get; set; }
        public string message { get; set; }
        public PreferredDealer data { get; set; }

        public class PreferredDealer
        {
            public MetaDataOfAddPreferredDealer __metadata { get; set; }
            public string Zaction { get; set; }
            public string Zdealerid { get; set; }
            public string Zzcno { get; set; }
            public string Zresult { get; set; }
        }

        public class MetaDataOfAddPreferredDealer
        {
            public string id { get; set; }
            public string uri { get; set; }
            public string type { get; set; }
        }
    }
}
