namespace DordeZo.DAO
{
    /// <summary>
    /// Adds or deletes a preferred dealer; the credentials travel inside d.
    /// </summary>
    public class DAO_REQ_AddPreferredDealer
    {
        public Data d { get; set; }

        public class Data
        {
            public string Zaction { get; set; }
            public string Zzcno { get; set; }
            public string Zdealerid { get; set; }
            public string Zresult { get; set; }
            public string bpNumber { get; set; }
            public string password { get; set; }
            public string salt { get; set; }
        }
    }
}
