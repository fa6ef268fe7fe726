/*
 * Shared static strings: an exception code and message, customer-facing texts for an unmatched
 * user, a technical failure and a wrong OTP, and two charge amounts kept as the text "0".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace PLCCWebAPI.Models
{
    /// <summary>
    /// Summary description for Constant
    /// </summary>
    public class Constant
    {
        #region Error Code and Message
        /// <summary>
        /// These are mutable static fields, not const, so an assignment anywhere changes the value
        /// for every caller in the process.
        /// </summary>
        public static string ExceptionCode = "EXCP001";
        public static string ExceptionErrMsg = "Exception Occurs";
        public static string InvalidUser = "Dear Customer, we are unable to locate the details for the inputs provided by you. Please check the details entered.";
        public static string TechnicalError = "There is some issue, please try after sometime";
        public static string InvalidOTP = "You have entered an incorrect OTP.";
        #endregion

        public static string insuranceCharges = "0";
        public static string otherCharges = "0";
    }
}
