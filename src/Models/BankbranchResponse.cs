/*
 * Shapes a bank-branch lookup reply as a list of BankIFSC entries, each pairing a bank name with
 * an IFSC code; the list stays null until something assigns it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;

namespace PLCCWebAPI.Models
{
    /// <summary>
    /// Summary description for BankbranchResponse
    /// </summary>
    public class BankbranchResponse
    {
        public List<BankIFSC> BankIFSCList { get; set; }

    }

    public class BankIFSC
    {
        public String Bankname { get; set; }

        public String IFSCcode { get; set; }

    }
}
