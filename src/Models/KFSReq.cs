/*
 * Carries the loan figures for a KFS request: loan amount, total interest, fees, insurance and
 * other charges, tenure, EMI and rate percentages, plus client IP and key. Every value, even
 * months and percentages, is a string and nothing here parses or checks it.
 */
using System.Web;

namespace PLCCWebAPI.Models
{
    public class KFSReq
    {
        public string crnNumber { get; set; }
        public string loanAmount { get; set; }
        public string totalInterestCharged { get; set; }
        public string processingFees { get; set; }
        public string insuranceCharges { get; set; }
        public string otherCharges { get; set; }
        public string tenureInMonths { get; set; }
        public string emi { get; set; }
        public string processingFeesPercentage { get; set; }
        public string interestPerMonthPercentage { get; set; }
        public string annualInterestRatePercentage { get; set; }
        public string ip { get; set; }
        public string key { get; set; }
    }
}
