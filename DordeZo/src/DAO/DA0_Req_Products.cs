namespace DordeZo.DAO
{
    public class DA0_Req_Products
    {
        public string bpNumber { get; set; }
        public string salt { get; set; }
        public string password { get; set; }
    }
}
