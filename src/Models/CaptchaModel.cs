/*
 * Holds a captcha's image and text with a result flag, result code and caller IP as plain settable
 * properties; it has no logic, so whoever fills it decides every value.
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
    /// Summary description for CaptchaModel
    /// </summary>
    public class CaptchaModel
    {
        #region GetSet
        public String captchaImg { get; set; }

        public string captchaText { get; set; }

        public Boolean resFlag { get; set; }

        public String resCode { get; set; }
        public String Ip { get; set; }
        #endregion
    }
}
