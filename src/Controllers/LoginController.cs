/*
 * Exposes four POST endpoints for one-time-password login, two for the main flow and two for the
 * NonObneVio variant, each taking and returning a LoginReq. Each one serializes the incoming
 * request, passes it to LoginService, and serializes the outcome so both can go into the error
 * log. On any exception the error is logged and the current LoginReq is returned with errorFlag
 * "Y" and the generic technical error text. Callers therefore check errorFlag rather than the HTTP
 * status.
 */
using Newtonsoft.Json;
using PLCCWebAPI.Models;
using PLCCWebAPI.Services;
using System;
using System.Configuration;
using System.Reflection;
using System.Web.Http;

namespace PLCCWebAPI.Controllers
{
    public class LoginController : ApiController
    {
        private DateTime Event_Start_Time = DateTime.Now;
        /// <summary>
        /// Because it is static, one value is shared by every controller instance and request; it
        /// starts from the Key app setting.
        /// </summary>
        private static string key = ConfigurationManager.AppSettings["Key"];

        [HttpPost]
        [Route("api/SendOTP")]
        public LoginReq SendOTP(LoginReq login)
        {
            Event_Start_Time = DateTime.Now;

            string request = string.Empty;
            string result = string.Empty;
            try
            {
                if (login.key != null)
                {
                    key = login.key;
                }

                key = ConfigurationManager.AppSettings["Key"];
                // The request is captured before any service call, so the log still holds the
                // original input if that call throws.
                request = JsonConvert.SerializeObject(login);
                // The CRN lookup runs first, and the OTP is sent only when the lookup leaves
                // errorFlag as "N".
                login = LoginService.getOTPCRNNumber(login);
                if (login.errorFlag == "N")
                    login = LoginService.SendOTP(login);

                // This is set only after every step succeeds, so on an exception the log shows an
                // empty result.
                result = JsonConvert.SerializeObject(login);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + request + "result : " + result, "E", login.userIP);
                login.errorFlag = "Y";
                login.errorDesc = Constant.TechnicalError;
            }
            return login;
        }

        [HttpPost]
        [Route("api/ValidateOTP")]
        public LoginReq ValidateOTP(LoginReq login)
        {
            string request = string.Empty;
            string result = string.Empty;
            try
            {
                key = login.key;
                request = JsonConvert.SerializeObject(login);
                // Here the order is the reverse of SendOTP: the OTP is validated first, and the
                // CRN lookup below runs only when validation leaves errorFlag as "N".
                login = LoginService.ValidateOTP(login);
                if (login.errorFlag == "N")
                {
                    login = LoginService.getOTPCRNNumber(login);
                }
                result = JsonConvert.SerializeObject(login);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + request + "result : " + result, "E", login.userIP);
                login.errorFlag = "Y";
                login.errorDesc = Constant.TechnicalError;
            }
            return login;
        }

        [HttpPost]
        [Route("api/SendOTPNonObneVio")]
        public LoginReq SendOTPNonObneVio(LoginReq login)
        {
            Event_Start_Time = DateTime.Now;

            string request = string.Empty;
            string result = string.Empty;
            try
            {
                if (login.key != null)
                {
                    key = login.key;
                }

                key = ConfigurationManager.AppSettings["Key"];
                request = JsonConvert.SerializeObject(login);
                // Unlike SendOTP, this variant makes no CRN lookup before the send.
                login = LoginService.SendOTPNonKBank(login);

                result = JsonConvert.SerializeObject(login);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + request + "result : " + result, "E", login.userIP);
                login.errorFlag = "Y";
                login.errorDesc = Constant.TechnicalError;
            }
            return login;
        }

        [HttpPost]
        [Route("api/ValidateOTPNonObneVio")]
        public LoginReq ValidateOTPNonObneVio(LoginReq login)
        {
            string request = string.Empty;
            string result = string.Empty;
            try
            {
                key = login.key;
                request = JsonConvert.SerializeObject(login);
                // This is a single service call, and its result is returned as is, with no
                // follow-up lookup.
                login = LoginService.ValidateOTPNonKBank(login);
                result = JsonConvert.SerializeObject(login);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + request + "result : " + result, "E", login.userIP);
                login.errorFlag = "Y";
                login.errorDesc = Constant.TechnicalError;
            }
            return login;
        }
    }
}
