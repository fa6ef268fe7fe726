/*
 * Posts a loan's key figures as JSON to the provider URL from AppSettings, with an API key header,
 * and returns the reply body as Base64 in a KFSRes. Global TLS and Expect100 settings are set
 * before the request is built. A successful call writes an audit record with the elapsed seconds.
 * Any exception is caught instead of thrown: the caller gets errorFlag "Y" and a fixed message,
 * and the error is logged with the URL and request text.
 */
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
    public class KFSService
    {
        public static KFSRes KFSRequest(KFSReq req)
        {
            // Created before the try so the catch block can fill in and return the same object.
            KFSRes response = new KFSRes();
            // Taken before the config read so the logged duration covers the whole call, including
            // the upload and download.
            DateTime hitTime = DateTime.Now;
            // Starts empty so the error log can still include it when the failure comes before
            // serialization.
            string request = string.Empty;
            string url = string.Empty;
            try
            {
                url = Convert.ToString(ConfigurationManager.AppSettings["PLCCKFSUrl"]);

                // Null fields are sent as empty strings, so the provider always receives all eight
                // keys. Insurance and other charges come from Constant, not from the request, so
                // every caller sends the same values.
                request = JsonConvert.SerializeObject(new
                {
                    crnNumber = req.crnNumber ?? string.Empty,
                    loanAmount = req.loanAmount ?? string.Empty,
                    processingFees = req.processingFees ?? string.Empty,
                    insuranceCharges = Constant.insuranceCharges ?? string.Empty,
                    otherCharges = Constant.otherCharges ?? string.Empty,
                    tenureInMonths = req.tenureInMonths ?? string.Empty,
                    emi = req.emi ?? string.Empty,
                    annualInterestRatePercentage = req.annualInterestRatePercentage ?? string.Empty
                });


                // ServicePointManager settings apply to the whole process, so they affect every
                // later HttpWebRequest in the application, not only this one.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11
                                                              | System.Net.SecurityProtocolType.Tls12;
                // The body goes out with the headers without waiting for a 100-Continue reply from
                // the server.
                System.Net.ServicePointManager.Expect100Continue = false;

                var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
               httpWebRequest.Headers.Add("X-API-Key", Convert.ToString(ConfigurationManager.AppSettings["KFSXAPIKey"]));
               httpWebRequest.Method = "POST";

                httpWebRequest.ContentType = "application/json";
                httpWebRequest.KeepAlive = true;
                var data = Encoding.UTF8.GetBytes(request);
                // This is the UTF-8 byte count, not the character count, so a non-ASCII character
                // makes it larger than request.Length.
                httpWebRequest.ContentLength = data.Length;
                using (var stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                // A non-success HTTP status throws a WebException here, which goes to the catch
                // block.
                using (var httpResponse = httpWebRequest.GetResponse())
                {
                    var streamHttp = httpResponse.GetResponseStream();
                    using (var memoryStream = new MemoryStream())
                    {
                        // The whole body is buffered in memory and then Base64-encoded, so the
                        // string is about 4/3 its size: 300 bytes become 400 characters.
                        streamHttp.CopyTo(memoryStream);
                        var pdfBytes = memoryStream.ToArray();

                        response.pdfInfo = Convert.ToBase64String(pdfBytes);
                        // Convert.ToBase64String returns a string even for an empty body, where it
                        // gives "", so this branch runs whenever the read succeeded.
                        if (response.pdfInfo != null)
                        {
                            response.errorFlag = "N";
                        }
                    }
                }

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "Url:" + url + "  Request:" + request + "| Response:" + response.pdfInfo, hitTime, DateTime.Now, Convert.ToString((DateTime.Now - hitTime).TotalSeconds), req.ip);


            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                // If the audit call above throws, pdfInfo keeps its Base64 value but errorFlag is
                // overwritten to "Y".
                response.errorFlag = "Y";
                response.errorDesc = "Something went wrong. Please try again.";
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Url:" + url + "  Request:" + request + "| Response:" + response.pdfInfo, "E", req.ip);
            }
            return response;
        }
    }
}
