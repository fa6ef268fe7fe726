/*
 * Plain data holder for a bank-branch lookup: a key and caller IP next to bank name, IFSC code and
 * location, all strings with no validation or defaults.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace PLCCWebAPI.Models
{
    /// <summary>
    /// Summary description for Bankbranch
    /// </summary>
    public class Bankbranch
    {
        public String Key { get; set; }

        public String Ip { get; set; }

        public String Bankname { get; set; }

        public String IFSCcode { get; set; }

        public String location { get; set; }

    }
}
