/*
 * Holds a reply made of only a status string and a message string.
 */
namespace DordeZo.DAO
{
    public class DAO_RES_Authenticate
    {
        public string status { get; set; }
        public string message { get; set; }
    }
}
