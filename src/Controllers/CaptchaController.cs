/*
 * Exposes one POST endpoint that builds a captcha through GenerateCaptcha.ProcessRequestNew,
 * writes an audit record to CCDB with the call's start, end and elapsed seconds, and returns the
 * model so Web API serializes it into the response body.
 */
using PLCCWebAPI.Models;
using PLCCWebAPI.Services;
using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Web.Http;
using System.Net.Http.Headers;

namespace PLCCWebAPI.Controllers
{
    public class CaptchaController : ApiController
    {

        [HttpPost]
        [Route("api/getCaptchadetails")]
        public CaptchaModel Captcha()
        {

            string result = string.Empty;
            // Start is taken before generation, so the logged elapsed time covers both building
            // the captcha and the JSON serialization.
            DateTime Start = DateTime.Now;
            CaptchaModel objRes = GenerateCaptcha.ProcessRequestNew();
            result = JsonConvert.SerializeObject(objRes);
            // The full serialized captcha goes into the log.
            ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "result : " + result, Start, DateTime.Now, Convert.ToString((DateTime.Now - Start).TotalSeconds), "");
            return objRes;

        }
    }
}
