/*
 * Models a response with status, message and a list of rows. Each row mixes string fields for
 * dealer, volumes, product, status and points with several members typed as object.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class DatumDAO_RES_VTTransactions
    {
        /// <summary>
        /// Typed object, so any value can be stored; check the runtime type before using it.
        /// </summary>
        public object contractor { get; set; }
        public object dealer { get; set; }
        public string dealer_NAME { get; set; }
        public string dealer_CONFIRMED_VOL { get; set; }
        public string cntr_REG_DATE { get; set; }
        public string contractor_VOL { get; set; }
        public string product { get; set; }
        public string status { get; set; }
        public string ms_POINTS { get; set; }
        public object source { get; set; }
        public object client { get; set; }
    }

    public class DAO_RES_VTTransactions
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<DatumDAO_RES_VTTransactions> data { get; set; }
    }
}
