/*
 * One claim row with five string fields; Volume is a string too, so callers format and parse the
 * number themselves.
 */
namespace DordeZo.DAO
{
    public class ProdVolSetDAO_REQ_RaiseDPUTransaction
    {
        public string Source { get; set; }
        public string Dealer { get; set; }
        public string Volume { get; set; }
        public string Contractor { get; set; }
        public string Prod { get; set; }
    }
}
