/*
 * Collects the fields a login or OTP step may send: mobile, email, date of birth and party ID, the
 * OTP with its ID and msgCode, source and channel, IP, user agent, IMEI and device ID, product
 * code, captcha and key. It also holds error flag, code and description, isDown, and account, bank
 * and loan amount. All are strings, none validated here.
 */
using System.Web;

namespace PLCCWebAPI.Models
{
    public class LoginReq
    {
        public string mobileNo { get; set; }
        public string emailId { get; set; }
        public string dob { get; set; }
        public string partyID { get; set; }
        public string imei { get; set; }
        public string otp { get; set; }
        public string otpId { get; set; }
        public string msgCode { get; set; }
        public string source { get; set; }
        public string channel { get; set; }
        public string userIP { get; set; }
        public string userAgent { get; set; }
        public string deviceId { get; set; }
        public string productCode { get; set; }
        public string captcha { get; set; }
        public string errorCode { get; set; }
        public string errorDesc { get; set; }
        public string errorFlag { get; set; }
        public string isDown { get; set; }
        public string key { get; set; }
        public string Account { get; set; }
        public string Bankname { get; set; }
        public string Loanamount { get; set; }
    }
}
