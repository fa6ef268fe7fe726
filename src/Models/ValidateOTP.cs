/*
 * Carries an OTP check: the OTP with mobile and party ID, the card, tenure and loan amount it
 * covers, plus key and client IP.
 */
using System.Web;

namespace PLCCWebAPI.Models
{
    public class ValidateOTP
    {
        public string OTP { get; set; }
        public string Mobile { get; set; }
        public string PartyId { get; set; }
        public string Cardnumber { get; set; }
        public string Tenure { get; set; }
        public string LoanAmount { get; set; }
        public string Key { get; set; }
        public string Ip { get; set; }
    }
}
