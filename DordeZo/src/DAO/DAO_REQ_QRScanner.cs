/*
 * Declares no members, so an instance carries no data at all.
 */
namespace DordeZo.DAO
{
    public class DAO_REQ_QRScanner
    {
    }
}
