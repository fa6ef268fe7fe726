/*
 * Describes one drop-off event as flat string properties: request source, channel, IP, user agent
 * and device type, a reference number, product and party, customer contact details, an event type
 * code and loan amount, three extra date slots and five extra text slots, error code, flag and
 * description, a downtime indicator and a key. Every field, amounts and flags included, is a
 * string, so no format or range is enforced here.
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
    /// Summary description for DropoffReq
    /// </summary>
    public class DropoffReq
    {

        public String sourceId { get; set; }
        public String channelId { get; set; }
        public String ipAddress { get; set; }
        public String userAgent { get; set; }
        public String deviceType { get; set; }
        public String uniqueRefNo { get; set; }
        public String productCode { get; set; }
        public String partyId { get; set; }
        public String customerName { get; set; }
        public String mobileNumber { get; set; }
        public String emailId { get; set; }
        public String eventTypeCode { get; set; }
        public String loanAmt { get; set; }
        public String extraP1Date { get; set; }
        public String extraP2Date { get; set; }
        public String extraP3Date { get; set; }
        public String extraP1Text { get; set; }
        public String extraP2Text { get; set; }
        public String extraP3Text { get; set; }
        public String extraP4Text { get; set; }
        public String extraP5Text { get; set; }
        public String errorCode { get; set; }
        public String errorFlag { get; set; }
        public String errorDesc { get; set; }
        public String isDown { get; set; }
        public String key { get; set; }
    }
}
