/*
 * Defines data shapes for a response with status, message and a list of transaction rows. Each row
 * holds a metadata object and string fields for dealer, contractor, linked dealer, location,
 * product, points and status. ListOfRETURNSet is a separate message-record shape that the other
 * classes here do not reference. Every value is a string, including dates, times and points, so
 * numeric or date use needs parsing first.
 */
using System;
using System.Collections.Generic;

namespace DordeZo.DAO
{
    public class ListOfRETURNSet
    {
        public string Type { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
        public string Message { get; set; }
        public string LogNo { get; set; }
        public string LogMsgNo { get; set; }
        public string MessageV1 { get; set; }
        public string MessageV2 { get; set; }
        public string MessageV3 { get; set; }
        public string MessageV4 { get; set; }
        public string Parameter { get; set; }
        public string Row { get; set; }
        public string Field { get; set; }
        /// <summary>
        /// Inside ListOfRETURNSet the simple name System means this property, so a namespace
        /// reference there needs the global:: prefix.
        /// </summary>
        public string System { get; set; }
    }

    public class DAO_RES_SuccessfullTransactionHistory
    {
        public string status { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Null until assigned; a response with no rows may leave it unset.
        /// </summary>
        public List<SuccessfullTransactionHistoryList> data { get; set; }
    }

    public class SuccessfullTransactionHistoryList
    {
        public MetaDataOfSuccessfulScanhistory __metadata { get; set; }
        public string ID { get; set; }
        public string MANDT { get; set; }
        public string ZZALP { get; set; }
        public string TRANSACTION_NO { get; set; }
        /// <summary>
        /// Date and time are separate strings; to get one moment, join them and parse the result.
        /// </summary>
        public string DATE { get; set; }
        public string TIME { get; set; }
        public string DEALER_ID { get; set; }
        public string DEALER_NAME { get; set; }
        public string DEALER_MOBILE_NO { get; set; }
        public string DEALER_ROLE { get; set; }
        public string CONTRACTOR_ID { get; set; }
        public string CONTRACTOR_NAME { get; set; }
        public string CONTRACTOR_MOBILE_NO { get; set; }
        public string TIER { get; set; }
        public string CONTRACTOR_ROLE { get; set; }
        public string LINKED_DEALER_ID { get; set; }
        public string LINKED_DEALER_NAME { get; set; }
        public string LINKED_DEALER_ROLE { get; set; }
        public string TERRITORY { get; set; }
        public string UNIT { get; set; }
        public string REGION { get; set; }
        public string DIVISION { get; set; }
        public string PRODUCT_CODE { get; set; }
        public string SKU_CODE { get; set; }
        public string PRODUCT_GROUP { get; set; }
        public string PRODUCT_CATEGORY { get; set; }
        public string TOKEN { get; set; }
        /// <summary>
        /// Contractor and dealer points are separate string values and must be parsed before any
        /// arithmetic.
        /// </summary>
        public string CONTRACTOR_POINTS { get; set; }
        public string DEALER_POINTS { get; set; }
        public string TRANSACTION_STATUS { get; set; }
        public string REASON { get; set; }
    }

    /// <summary>
    /// Same two members as the other metadata classes, kept as a separate type.
    /// </summary>
    public class MetaDataOfSuccessfulScanhistory
    {
        public string type { get; set; }
        public string uri { get; set; }
    }
}
