/*
 * Handles a POST that creates an auth log entry. It normalizes blank fields, marks the entry
 * active, gives it a generated password and saves it. It then reads the stored entry back by that
 * password. Failures are logged and reported through isResult false and the exception message in
 * resMsg.
 */
using PLCCWebAPI.Models;
using PLCCWebAPI.Services;
using System;
using System.Configuration;
using System.Reflection;
using System.Web.Http;

namespace PLCCWebAPI.Controllers
{
    public class PLCCAuthController : ApiController
    {
        private DateTime Event_Start_Time = DateTime.Now;
        private static readonly string key = ConfigurationManager.AppSettings["Key"].ToString();

        [HttpPost]
        [Route("api/getAuthLogDetails")]
        public AuthLog getAuthLogDetails(AuthLog authLog)
        {
            return getAuthDetails(authLog);
        }

        private AuthLog getAuthDetails(AuthLog authLog)
        {
            try
            {
                // A null partyId becomes empty, while an empty dateOfBirth becomes null.
                if (authLog.partyId == null || authLog.partyId == string.Empty)
                {
                    authLog.partyId = string.Empty;
                }
                if (authLog.dateOfBirth == null || authLog.dateOfBirth == string.Empty)
                {
                    authLog.dateOfBirth = null;
                }

                authLog.isActive = true;

                authLog.password = AuthLogService.getAutouniquepassword();
                AuthLogService.SaveAuthLog(authLog);
                // The caller's object is replaced by the record as stored.
                authLog = AuthLogService.getAuthLogDetails(authLog.password);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "PartyId: " + authLog.partyId, "E", authLog.userIP);
                authLog.isResult = false;
                authLog.resMsg = ex.Message;
            }
            return authLog;
        }
    }
}
