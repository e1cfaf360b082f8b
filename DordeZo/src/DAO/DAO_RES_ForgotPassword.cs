/*
 * Models a reply of status, message and a nested data record holding message and code, a record
 * type the BP check reply reuses.
 */
using static DordeZo.DAO.DAO_RES_ForgotPassword;

namespace DordeZo.DAO
{
    public class DAO_RES_ForgotPassword
    {
        public string status { get; set; }
        public string message { get; set; }
        public DataForgotPass data { get; set; }

        public class DataForgotPass
        {
            public string message { get; set; }
            public string code { get; set; }
        }
    }
}
