/*
 * Holds one string property, IP_CONTRACTOR, and nothing else.
 */
namespace DordeZo.DAO
{
    public class DAO_REQ_BP_Check_Request
    {
        public string IP_CONTRACTOR { get; set; }
    }
}
