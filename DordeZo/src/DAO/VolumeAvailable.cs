/*
 * Models a response with status, message and a list of rows. Each row holds a metadata object with
 * type and uri and four string fields. The list is null until assigned.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class DAO_RES_VolumeAvailable
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<DatumDAO_RES_VolumeAvailable> data { get; set; }
    }

    public class DatumDAO_RES_VolumeAvailable
    {
        /// <summary>
        /// Its own metadata type, though its members match the other metadata classes.
        /// </summary>
        public MetaVolumeAvailable __metadata { get; set; }
        public string ID { get; set; }
        public string ZZALP { get; set; }
        public string ZZAPG { get; set; }
        public string MANDT { get; set; }
    }

    public class MetaVolumeAvailable
    {
        public string type { get; set; }
        public string uri { get; set; }
    }
}
