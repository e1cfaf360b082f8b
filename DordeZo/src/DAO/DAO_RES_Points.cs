/*
 * Models two reply shapes for points: DAO_RES_Points carries a list of per-contractor rows with
 * balance, consumed and earned figures, while LoyaltyPoints_Response carries one record of ten
 * figures, five with a TY suffix and five with LY. All figures are strings, so arithmetic needs
 * parsing first.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class DatumDAO_RES_Points
    {
        public string contractor_BP { get; set; }
        public string balance { get; set; }
        public string consumed { get; set; }
        public string earned_TY { get; set; }
        public string earned_LY { get; set; }
        /// <summary>
        /// Typed as object, so whatever value is assigned is kept as is; callers must check its
        /// runtime type before treating it as text.
        /// </summary>
        public object cont_FNAME { get; set; }
        public object cont_LNAME { get; set; }
    }

    public class DAO_RES_Points
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<DatumDAO_RES_Points> data { get; set; }
    }

    public class LoyaltyPoints_Response
    {
        public string status { get; set; }
        public string message { get; set; }

        public PointsDetails_Loyalty data { get; set; }
    }
    public class PointsDetails_Loyalty
    {
        public string pointsEarnedTY { get; set; }
        public string volumeTransferPointsTY { get; set; }
        public string barcodePointsTY { get; set; }
        public string redeemedPointsTY { get; set; }
        public string balancePointsTY { get; set; }
        public string pointsEarnedLY { get; set; }
        public string volumeTransferPointsLY { get; set; }
        public string barcodePointsLY { get; set; }
        public string redeemedPointsLY { get; set; }
        public string balancePointsLY { get; set; }
    }


}
