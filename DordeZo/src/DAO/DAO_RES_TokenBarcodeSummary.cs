/*
 * A reply wrapper with status and message strings plus a data list of
 * ResultDAO_RES_TokenBarcodeSummary rows, whose five fields (four point and token counts and
 * MOBILE) are all strings, so any numeric use must parse them.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    /// <summary>
    /// Reply to the token dashboard; only the first row is shown.
    /// </summary>
    public class DAO_RES_TokenBarcodeSummary
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<ResultDAO_RES_TokenBarcodeSummary> data { get; set; }
    }

    public class ResultDAO_RES_TokenBarcodeSummary
    {
        public string BARCODE_CONTRACTOR_POINTS_TM { get; set; }
        public string BARCODE_CONTRACTOR_POINTS_LM { get; set; }
        public string NO_OF_TOKEN_SCANNED_TY { get; set; }
        public string NO_OF_TOKEN_SCANNED_LY { get; set; }
        public string MOBILE { get; set; }
    }
}
