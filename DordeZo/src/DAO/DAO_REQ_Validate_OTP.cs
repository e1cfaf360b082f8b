/*
 * The same seven properties as DAO_REQ_Set_Password under the same names, declared in another
 * order; neither has a salt.
 */
namespace DordeZo.DAO
{
    public class DAO_REQ_Validate_OTP
    {
        public string BP_Number { get; set; }
        public string password { get; set; }
        public string imei { get; set; }
        public string otp { get; set; }
        public string source { get; set; }
        public string mobile_No { get; set; }
        public string version { get; set; }
    }
}
