/*
 * Models a reply wrapper whose data is one transaction record with an id, a metadata record and
 * three linked sets. ProdVolSet01 holds only a __deferred record with a uri, while ProdVolSet and
 * RETURNSet each hold a results list.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class DAO_RES_RaiseDPUTransaction
    {
        public string status { get; set; }
        public string message { get; set; }
        public DPUTransactionResponse data { get; set; }
    }


    public class DPUTransactionResponse
    {
        public MetaDataOFTransaction __metadata { get; set; }
        public string Id { get; set; }
        public ProdVolSet01 ProdVolSet01 { get; set; }
        public ProdVolSet ProdVolSet { get; set; }
        public RETURNSet RETURNSet { get; set; }
    }
    /// <summary>
    /// Same fields as MetaDataofTransaction, but a distinct type because the names differ in case.
    /// </summary>
    public class MetaDataOFTransaction
    {
        public string id { get; set; }
        public string uri { get; set; }
        public string type { get; set; }
    }
    public class ProdVolSet01
    {
        public Prod_Deferred __deferred { get; set; }
        public string id { get; set; }
    }

    public class Prod_Deferred
    {
        public string uri { get; set; }
    }
    public class ProdVolSet
    {
        public List<ListOfProdVolSet> results { get; set; }


    }

    public class ListOfProdVolSet
    {
    }

    public class RETURNSet
    {
        public List<ListOfRETURNSet> results { get; set; }
    }
}
