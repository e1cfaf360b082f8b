namespace DordeZo.DAO
{
    /// <summary>
    /// Reply to a BP check; the class name differs from its file name, so search by class name.
    /// </summary>
    public class DAO_REQ_BP_Check
    {
        public string status { get; set; }
        public string message { get; set; }
        public DAO_RES_ForgotPassword.DataForgotPass data { get; set; }
    }

}
