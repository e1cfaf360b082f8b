/*
 * Nothing but the bpNumber, salt and password credential strings.
 */
namespace DordeZo.DAO
{
    public class DAO_REQ_Products
    {
        public string bpNumber { get; set; }
        public string salt { get; set; }
        public string password { get; set; }
    }
}
