/*
 * Carries a loan-on-card submission: party, channel, chosen card, payout account with IFSC code
 * and bank, requested amount, tenure, interest, fee, EMI, terms flag, loan category, DFFlag and
 * client IP. Amounts and rates are strings; IsResult is the one boolean and stays false until
 * something sets it.
 */
using System.Web;

namespace PLCCWebAPI.Models
{
    public class LoanCardSubmit
    {
        public string Key { get; set; }
        public string PartyId { get; set; }
        public string ChannelType { get; set; }
        public string Cardnumber { get; set; }
        public string Account { get; set; }
        public string IFSCcode { get; set; }
        public string Bankname { get; set; }
        public string LoanamountReq { get; set; }
        public string Tenure { get; set; }
        public string Interest { get; set; }
        public string ProcessingFee { get; set; }
        public string EMI { get; set; }
        public string TnCFlag { get; set; }
        public string Ip { get; set; }
        public bool IsResult { get; set; }
        public string StrMsg { get; set; }
        public string LoanCat { get; set; }
        public string DFFlag { get; set; }

    }
}
