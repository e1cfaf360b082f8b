/*
 * A plain data shape with two string members, status and message.
 */
namespace DordeZo.DAO
{
    public class DAO_RES_Validate_OTP
    {
        public string status { get; set; }
        public string message { get; set; }

    }
}
