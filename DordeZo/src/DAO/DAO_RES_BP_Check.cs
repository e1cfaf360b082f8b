namespace DordeZo.DAO
{
    /// <summary>
    /// Reply to a BP check.
    /// </summary>
    public class DAO_RES_BP_Check
    {
        public string status { get; set; }
        public string message { get; set; }
        public DAO_RES_ForgotPassword.DataForgotPass data { get; set; }
    }

}
