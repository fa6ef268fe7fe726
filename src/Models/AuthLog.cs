/*
 * Carries one login attempt as plain settable properties: the identifiers a caller can supply
 * (login id, mobile number, birth date, email, party id, password, channel) plus outcome flags, a
 * message and the caller IP, with no logic or validation.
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
    /// Summary description for AuthLog
    /// </summary>
    public class AuthLog
    {
        #region getset
        public String loginId { get; set; }
        public String mobileNo { get; set; }
        public String dateOfBirth { get; set; }
        public String emailId { get; set; }
        public String partyId { get; set; }
        public String password { get; set; }
        public String channelId { get; set; }
        public Boolean isActive { get; set; }
        public Boolean isResult { get; set; }
        public String resMsg { get; set; }
        public String userIP { get; set; }
        #endregion
    }
}
