/*
 * Names the ID BP_Number rather than bpNumber, and carries no password or salt.
 */
namespace DordeZo.DAO
{
    public class DAO_REQ_ForgotPassword
    {
        public string BP_Number { get; set; }
        public string version { get; set; }
        public string source { get; set; }
    }
}
