/*
 * Top-level credentials (bpNumber, salt, password) together with newPassword, version and source,
 * all plain strings.
 */
namespace DordeZo.DAO
{
    public class DAO_REQ_ChangePassword
    {
        public string bpNumber { get; set; }
        public string salt { get; set; }
        public string password { get; set; }
        public string newPassword { get; set; }
        public string version { get; set; }
        public string source { get; set; }
    }
}
