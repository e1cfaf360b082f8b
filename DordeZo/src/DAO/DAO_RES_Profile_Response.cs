/*
 * Models a second profile reply shape, payload under data, with BP number, mobile number, dealer
 * code and name, tier and role description as strings.
 */
namespace DordeZo.DAO
{
    public class Profile_Response
    {
        public string status { get; set; }
        public string message { get; set; }
        public ProfileContractor_Details data { get; set; }
    }
    public class ProfileContractor_Details
    {
        public string bpNumber { get; set; }
        public string mobileNumber { get; set; }
        public string dealerCode { get; set; }
        public string dealerName { get; set; }
        public string tier { get; set; }
        public string roleDesc { get; set; }

    }
}
