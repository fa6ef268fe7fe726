using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using PLCCWebAPI.Models;

namespace PLCCWebAPI.Services
{
    /// <summary>
    /// Requests a key fact statement PDF from the configured provider and returns it as base64 text
    /// in a KFSRes, with errorFlag "N" on success and "Y" on any exception.
    /// </summary>
    public class KFSService
    {
        public static KFSRes KFSRequest(KFSReq req)
        {
            KFSRes response = new KFSRes();
            DateTime hitTime = DateTime.Now;
            string request = string.Empty;
            string url = string.Empty;
            string _crnNumber = string.Empty;
            string _loanAmount = string.Empty;
            string _processingFees = string.Empty;
            string _insuranceCharges = string.Empty;
            string _otherCharges = string.Empty;
            string _tenureInMonths = string.Empty;
            string _emi = string.Empty;
            string _annualInterestRatePercentage = string.Empty;
            try
            {
                url = Convert.ToString(ConfigurationManager.AppSettings["PLCCKFSUrl"]);
                _crnNumber = req.crnNumber;
                _loanAmount = req.loanAmount;
                _processingFees = req.processingFees;
                // Insurance and other charges come from Constant, not from the request, so every
                // caller sends the same values.
                _insuranceCharges = Constant.insuranceCharges;
                _otherCharges = Constant.otherCharges;
                _tenureInMonths = req.tenureInMonths;
                _emi = req.emi;
                _annualInterestRatePercentage = req.annualInterestRatePercentage;

                // Null fields are sent as empty strings, so the provider always receives all eight
                // keys.
                request = JsonConvert.SerializeObject(new
                {
                    crnNumber = _crnNumber ?? string.Empty,
                    loanAmount = _loanAmount ?? string.Empty,
                    processingFees = _processingFees ?? string.Empty,
                    insuranceCharges = _insuranceCharges ?? string.Empty,
                    otherCharges = _otherCharges ?? string.Empty,
                    tenureInMonths = _tenureInMonths ?? string.Empty,
                    emi = _emi ?? string.Empty,
                    annualInterestRatePercentage = _annualInterestRatePercentage ?? string.Empty
                });


                // This sets the protocol for the whole process, not just this request, so it
                // affects every later outbound connection.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11
                                                              | System.Net.SecurityProtocolType.Tls12;
                System.Net.ServicePointManager.Expect100Continue = false;

                var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
               httpWebRequest.Headers.Add("X-API-Key", Convert.ToString(ConfigurationManager.AppSettings["KFSXAPIKey"]));
               httpWebRequest.Method = "POST";

                httpWebRequest.ContentType = "application/json";
                httpWebRequest.KeepAlive = true;
                string dataPost = request;
                var data = Encoding.UTF8.GetBytes(dataPost);
                // The length is the UTF-8 byte count rather than the character count, so a
                // non-ASCII value still matches the body that is sent.
                httpWebRequest.ContentLength = data.Length;
                using (var stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                // A non-success HTTP status throws here, so the catch block runs and no pdfInfo is
                // set.
                using (var httpResponse = httpWebRequest.GetResponse())
                {
                    var streamHttp = httpResponse.GetResponseStream();
                    using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            // The body is copied as raw bytes, not read as text, because the PDF is
                            // binary and base64 keeps it intact.
                            streamHttp.CopyTo(memoryStream);
                            var pdfBytes = memoryStream.ToArray();

                            response.pdfInfo = Convert.ToBase64String(pdfBytes);
                            // Convert.ToBase64String never returns null, so this branch always runs
                            // once the copy finishes; an empty body gives "" with flag "N".
                            if (response.pdfInfo != null)
                            {
                                response.errorFlag = "N";
                            }
                        }                       

                    }
                }

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "Url:" + url + "  Request:" + request + "| Response:" + response.pdfInfo, hitTime, DateTime.Now, Convert.ToString((DateTime.Now - hitTime).TotalSeconds), req.ip);


            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                response.errorFlag = "Y";
                response.errorDesc = "Something went wrong. Please try again.";
                // pdfInfo is still null here unless the failure came after encoding, so the logged
                // response is usually empty.
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Url:" + url + "  Request:" + request + "| Response:" + response.pdfInfo, "E", req.ip);
            }
            return response;
        }
    }
}
