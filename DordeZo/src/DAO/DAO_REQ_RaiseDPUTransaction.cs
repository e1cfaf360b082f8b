/*
 * DAO_REQ_RaiseDPUTransactionPostData nests the claim under d; the claim holds the credentials, an
 * Id string and two lists, ProdVolSet and RETURNSet, which share one row type and stay null until
 * set.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    /// <summary>
    /// Body of a volume claim, sent wrapped as {"d": ...}.
    /// </summary>
    public class DAO_REQ_RaiseDPUTransactionPostData
    {
        public DAO_REQ_RaiseDPUTransaction d { get; set; }
    }

    public class DAO_REQ_RaiseDPUTransaction
    {
        public List<ProdVolSetDAO_REQ_RaiseDPUTransaction> ProdVolSet { get; set; }
        public List<ProdVolSetDAO_REQ_RaiseDPUTransaction> RETURNSet { get; set; }
        public string Id { get; set; }
        public string bpNumber { get; set; }
        public string salt { get; set; }
        public string password { get; set; }
    }
}
