/*
 * A plain data shape with two string members, status and message.
 */
namespace DordeZo.DAO
{
    public class DAO_RES_Set_Password
    {
        public string status { get; set; }
        public string message { get; set; }
    }
}
