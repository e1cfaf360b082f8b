/*
 * Models a reply wrapper whose data is a list of flat transaction rows, each row pairing a
 * metadata record of id, uri and type with a long run of string columns. Many column names come in
 * pairs with and without a _DEAL suffix, such as ZZ_SCH_PTS and ZZ_SCH_PTS_DEAL, and are kept
 * exactly as written. No field is numeric or typed as a date, so callers convert values
 * themselves.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    /// <summary>
    /// One row of the list; if values are bound by property name, renaming any property here
    /// changes which incoming value it receives.
    /// </summary>
    public class DatumDAO_RES_DPUTransactions
    {
        public MetaDataofTransaction __metadata { get; set; }
        public string ID { get; set; }
        public string ZZ_SCH_PTS_DEAL { get; set; }
        public string ZZ_AWA_PTS_DEAL { get; set; }
        public string ZZ_COND_PTS_DEAL { get; set; }
        public string ZZ_LIN_PTS_DEAL { get; set; }
        public string ZMESSAGE { get; set; }
        public string ZCODE { get; set; }
        public string ZSTATUS { get; set; }
        public string ZYEAR_RELEVANT { get; set; }
        public string ZZCTR { get; set; }
        public string ZZSNM { get; set; }
        public string ZZSCD { get; set; }
        public string ZTRANS_DESC { get; set; }
        public string ZZ_SCH_PTS { get; set; }
        public string ZZ_AWA_PTS { get; set; }
        public string ZZ_COND_PTS { get; set; }
        public string ZZ_LIN_PTS { get; set; }
        public string ZZATP_DEAL { get; set; }
        public string ZZTIE_DEAL { get; set; }
        public string ZZATP { get; set; }
        public string ZZTIE { get; set; }
        public string ZZPOI_DEAL { get; set; }
        public string ZZTPE_DEAL { get; set; }
        public string ZZPOI { get; set; }
        public string ZZTPE { get; set; }
        public string ZCALL_ID { get; set; }
        public string ZZDEAL_TRX { get; set; }
        public string ZZCONT_TRX { get; set; }
        public string ZDPU_APPROVAL { get; set; }
        public string ZZPTIME { get; set; }
        public string ZZPDT { get; set; }
        public string ZPROS_FLAG { get; set; }
        public string ZRD_FLAG { get; set; }
        /// <summary>
        /// These change and creation fields are plain strings, so sorting or comparing them as text
        /// may not follow time order.
        /// </summary>
        public string ZCHANGE_AT { get; set; }
        public string CHTIM { get; set; }
        public string CHUSR { get; set; }
        public string ZCHANGED_BY { get; set; }
        public string ZCREATED_AT { get; set; }
        public string CRTIM { get; set; }
        public string CRUSR { get; set; }
        public string ZCREATED_BY { get; set; }
        public string ZZPF4 { get; set; }
        public string ZZPF3 { get; set; }
        public string ZZPF2 { get; set; }
        public string ZZPF1 { get; set; }
        public string ZPROD_FACT { get; set; }
        public string ZZAPG { get; set; }
        public string ZZAPC { get; set; }
        public string ZZPRO { get; set; }
        public string ZZCCD { get; set; }
        public string ZZAPV { get; set; }
        public string ZZCCV { get; set; }
        public string ZZACS { get; set; }
        public string ZZADS { get; set; }
        public string ZTRAN_FT { get; set; }
        public string ZZADR { get; set; }
        public string ZZAPT { get; set; }
        public string ZZAPU { get; set; }
        public string ZZAPR { get; set; }
        public string ZZACR { get; set; }
        public string ZSA_BP { get; set; }
        public string ZZATTIM { get; set; }
        public string ZZATD { get; set; }
        public string ZMODI_FLAG { get; set; }
        public string ZZDAS { get; set; }
        public string ZDEALERID { get; set; }
        public string ZSISTERLINKAGEID { get; set; }
        public string ZZCNO { get; set; }
        public string ZZAIN { get; set; }
        public string ZZATN { get; set; }
        public string ZZATT { get; set; }
        public string ZZALP { get; set; }
        public string MANDT { get; set; }
        /// <summary>
        /// DealerName is the only mixed-case column here; with case-sensitive binding the incoming
        /// key must have this exact casing.
        /// </summary>
        public string DealerName { get; set; }
    }

    /// <summary>
    /// Has the same three fields as MetaDataOFTransaction in the raise-transaction models, but the
    /// names differ in case, so C# treats them as two separate types that cannot be assigned to
    /// each other.
    /// </summary>
    public class MetaDataofTransaction
    {
        public string id { get; set; }
        public string uri { get; set; }
        public string type { get; set; }
    }

    public class DAO_RES_DPUTransactions
    {
        public string status { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Stays null when no list was set, so check it before iterating.
        /// </summary>
        public List<DatumDAO_RES_DPUTransactions> data { get; set; }
    }

}
