namespace DordeZo.DAO
{
    /// <summary>
    /// A token code to credit; the credentials travel inside d.
    /// </summary>
    public class DAO_REQ_BarScanCode
    {
        public Data d { get; set; }

        public class Data
        {
            public string ImScratchCode { get; set; }
            public string ImCntmobile { get; set; }
            public string ImSource { get; set; }
            public string bpNumber { get; set; }
            public string password { get; set; }
            public string salt { get; set; }
        }
    }
}
