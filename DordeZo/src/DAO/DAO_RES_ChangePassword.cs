/*
 * Holds a reply of just a status string and a message string.
 */
namespace DordeZo.DAO
{
    public class DAO_RES_ChangePassword
    {
        public string status { get; set; }
        public string message { get; set; }
    }
}
