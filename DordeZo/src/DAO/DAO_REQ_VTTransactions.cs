/*
 * Credentials under BP_Number rather than bpNumber, plus version, source, and startdate and
 * enddate kept as plain strings.
 */
namespace DordeZo.DAO
{
    public class DAO_REQ_VTTransactions
    {
        public string BP_Number { get; set; }
        public string salt { get; set; }
        public string password { get; set; }
        public string version { get; set; }
        public string source { get; set; }
        public string startdate { get; set; }
        public string enddate { get; set; }
    }
}
