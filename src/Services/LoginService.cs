/*
 * Runs an OTP login against an Oracle customer store and a remote signed-JSON gateway.
 * getOTPCRNNumber finds a customer's party id and preferred email from the mobile number plus
 * either birth date or party id; a send call then asks the gateway to issue an OTP and returns its
 * otp_id, and the matching validate call sends that otp_id with the MD5 hash of the entered OTP.
 * Each of these takes and returns the same LoginReq, reporting through errorFlag ("N" success, "Y"
 * failure), errorCode and errorDesc instead of throwing. Every gateway request is stamped with
 * epoch milliseconds, signed with HMAC-SHA256 under the configured secret, sent URL-escaped in the
 * query string and audited. DownTimeCheck and GetMaskedValue are standalone helpers.
 */
using System;
using System.Configuration;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using PLCCWebAPI.Models;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;

namespace PLCCWebAPI.Services
{
    /// <summary>
    /// Holds no fields; every public member is static and works only on its arguments plus
    /// configuration, the databases, the HTTP session and the gateway.
    /// </summary>
    public class LoginService
    {
        /// <summary>
        /// When dob is set it must parse as dd/MM/yyyy once dashes become slashes, e.g. "
        /// 05-03-1990 " becomes 05/03/1990, 5 March 1990; any other shape throws FormatException
        /// before the try block, so it reaches the caller instead of setting errorFlag. With dob
        /// null, partyID becomes the second filter instead.
        /// </summary>
        public static LoginReq getOTPCRNNumber(LoginReq objLogin)
        {
            DateTime start = DateTime.Now;
            string mobileNo = objLogin.mobileNo;
            string partyID = objLogin.partyID;
            string rcSQL = string.Empty;
            // Remains DateTime.MinValue when dob is null; in that case it is never bound to the
            // query.
            DateTime dateOfBirth = new DateTime();
            if (objLogin.dob != null)
            {
                dateOfBirth = DateTime.ParseExact(objLogin.dob.Trim().Replace('-', '/'), "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }

            // The connection is created outside the try, but it is only opened inside it, so the
            // finally block can always close it.
            string connectionStr = ConfigurationManager.ConnectionStrings["GalvetroORACLEBCIF"].ConnectionString;
            OracleConnection conn = new OracleConnection(connectionStr);
            if (objLogin.dob != null)
            {
                // Both queries return the same columns and differ only in the second filter, so
                // the row handling below serves either branch.
                rcSQL = "select p.party_id, i.date_of_birth, p.pref_email_id from party_communication_info p inner join party_individual i on p.party_id =i.party_id where p.pref_mobile_no = :mobileNo and i.date_of_birth = :DOB";
            }
            else
            {
                rcSQL = "select p.party_id, i.date_of_birth, p.pref_email_id from party_communication_info p inner join party_individual i on p.party_id =i.party_id where p.pref_mobile_no = :mobileNo and p.party_id = :party_id";
            }

            OracleCommand cmd = new OracleCommand(rcSQL, conn);
            try
            {
                // The Oracle provider binds by position unless BindByName is set, so parameters
                // must be added in placeholder order: mobileNo first, then DOB or party_id.
                cmd.Parameters.Add(new OracleParameter("mobileNo", mobileNo));
                if (objLogin.dob != null)
                {
                    // The birth date goes to Oracle as a date, so neither the year's century nor
                    // the server's culture can change the match.
                    cmd.Parameters.Add(new OracleParameter("DOB", dateOfBirth));

                }
                else
                {
                    cmd.Parameters.Add(new OracleParameter("party_id", partyID));

                }

                conn.Open();
                OracleDataReader orcCustomerDetails = cmd.ExecuteReader();
                DataTable dtCustomerDetail = new DataTable();
                // DataTable.Load drains the reader completely, so the loop below works on rows
                // already held in memory.
                dtCustomerDetail.Load(orcCustomerDetails);
                if (dtCustomerDetail.Rows.Count > 0)
                {
                    // If several parties match, each row overwrites partyID and emailId, so the
                    // last row returned wins; the query has no ORDER BY, so which row that is
                    // depends on the database.
                    foreach (DataRow drCustomerDetail in dtCustomerDetail.Rows)
                    {
                        if (drCustomerDetail["PARTY_ID"] != null)
                        {
                            objLogin.partyID = System.Convert.ToString(drCustomerDetail["PARTY_ID"]);
                            // Convert.ToString turns a DBNull email into an empty string, so
                            // emailId is never DBNull after a match.
                            objLogin.emailId = System.Convert.ToString(drCustomerDetail["pref_email_id"]);
                            objLogin.errorFlag = "N";
                        }
                        else
                        {
                            objLogin.errorDesc = Constant.InvalidUser;
                            objLogin.errorFlag = "Y";
                        }
                    }
                }
                else
                {
                    // No matching row is reported with the customer-facing InvalidUser text and
                    // flag Y, the same as a row without a party id.
                    objLogin.errorDesc = Constant.InvalidUser;
                    objLogin.errorFlag = "Y";
                }
            }
            catch (Exception exc)
            {
                // Any database or conversion failure reaches the caller only as TechnicalError
                // with flag Y; the exception detail goes to the error log with the caller's IP.
                objLogin.errorDesc = Constant.TechnicalError;
                objLogin.errorFlag = "Y";
                // Exception Logging in CCDB DB
                ErrorLogging.LogErrorToCCDB(exc, "PLCC", MethodBase.GetCurrentMethod().Name, exc.Message, "E", objLogin.userIP);
            }
            finally
            {
                conn.Close();
                cmd.Dispose();
            }
            return objLogin;
        }

        /// <summary>
        /// Asks the gateway to send an OTP for service "60" to the customer's mobile and email,
        /// with partyID as p1, and stores the returned otp_id on login for ValidateOTP. errorFlag
        /// starts at Y and only a status_code of "0" turns it to N; configuration, transport and
        /// parse failures are logged and leave it Y.
        /// </summary>
        public static LoginReq SendOTP(LoginReq login)
        {

            DateTime start = System.DateTime.Now;
            string responseData = string.Empty;
            string Logid = string.Empty;
            string requestData = string.Empty;
            string statuscode = string.Empty;

            // Pessimistic default: every path through the catch returns with this Y unchanged.
            login.errorFlag = "Y";

            string channelId = "NET";

            string source = "PLCC";
            string signature = string.Empty;
            string apiSecrete = String.Empty;
            string data = string.Empty;

            double millisecond;
            try
            {
                DateTime datenow = DateTime.Now;
                datenow = datenow.ToUniversalTime();
                // Milliseconds since the Unix epoch in UTC, usually with a fractional part because
                // DateTime has 100-nanosecond ticks.
                millisecond = (datenow - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds;

                // The reference is PLCC_NET_ plus a new GUID, so it differs on each call; the same
                // value goes into the body's txn_ref_number, the ref-number header and both audit
                // entries, which ties them together.
                Logid = source + "_" + channelId + "_" + System.Guid.NewGuid().ToString();

                // A missing APISecreteKey setting makes ToString throw here; the catch logs it and
                // no request is sent.
                apiSecrete = System.Configuration.ConfigurationManager.AppSettings["APISecreteKey"].ToString();
                // Convert.ToString keeps the fraction and follows the server's current culture;
                // this exact string is both signed and sent as the timestamp header, so the
                // receiver sees the same text that was signed.
                data = Convert.ToString(millisecond);

                // Generate signature using data and apiSecret
                signature = getSignature(data, apiSecrete);

                // This audit entry is written before the request, so even a failed send leaves the
                // reference, the signed data and the signature on record.
                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "txn_ref_number: " + Logid + ", data: " + data + ", signature: " + signature, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), login.userIP);

                // The base URL comes from PLCCInfoPDFDEV; the message code and fixed query are
                // appended, and the escaped JSON becomes the value of the trailing data parameter.
                Uri requestURL = new Uri(System.Configuration.ConfigurationManager.AppSettings["PLCCInfoPDFDEV"].ToString() + "KB0191?vendor_id=INT&format=json&data=");

                // Compact JSON envelope: header carries message code, source, channel, reference,
                // whole-millisecond time (Convert.ToInt64 rounds, e.g. 1234.6 becomes "1235"),
                // caller IP and this server's host name; detail names service "60", the mobile as
                // entity and partyID as p1. Null inputs are sent as empty strings.
                requestData = new JObject
                {
                    { "header", new JObject
                        {
                            { "msg_code", "KB0191" },
                            { "source", source },
                            { "channel", channelId },
                            { "txn_ref_number", Logid },
                            { "txn_datetime", Convert.ToInt64(millisecond).ToString() },
                            { "ip", login.userIP ?? "" },
                            { "device_id", Dns.GetHostName() },
                            { "api_version", "1.0.0" }
                        }
                    },
                    { "detail", new JObject
                        {
                            { "service_id", "60" },
                            { "entity", login.mobileNo ?? "" },
                            { "isd", "N" },
                            { "otp_id", "" },
                            { "mobile_no", login.mobileNo ?? "" },
                            { "email_id", login.emailId ?? "" },
                            { "p1", login.partyID ?? "" },
                            { "p2", "" },
                            { "p3", "" },
                            { "p4", "" },
                            { "p5", "" },
                            { "p6", "" },
                            { "p7", "" },
                            { "p8", "" },
                            { "p9", "" },
                            { "p10", "" },
                            { "p11", "" },
                            { "p12", "" },
                            { "p13", "" },
                            { "p14", "" },
                            { "p15", "" },
                            { "filler1", "" },
                            { "filler2", "" },
                            { "filler3", "" },
                            { "filler4", "" },
                            { "filler5", "" }
                        }
                    }
                }.ToString(Newtonsoft.Json.Formatting.None);

                // ServicePointManager settings are process-wide, so each call also sets the TLS
                // versions for every other outbound HttpWebRequest in the application.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // Stops HttpWebRequest from sending an Expect: 100-continue header and waiting for
                // the server's interim reply before sending.
                ServicePointManager.Expect100Continue = false;

                // The whole JSON travels inside the URL: EscapeDataString percent-encodes quotes,
                // braces and spaces so the query string stays intact, and nothing is written to
                // the request body even though the method is POST.
                var webRequest = (HttpWebRequest)WebRequest.Create(requestURL + Uri.EscapeDataString(requestData));

                //Set Custom Header
                webRequest.Headers.Add("source", source);
                webRequest.Headers.Add("ref-number", Logid);
                webRequest.Headers.Add("signature", signature);
                webRequest.Headers.Add("timestamp", Convert.ToString(millisecond));

                webRequest.ContentType = "application/json";
                webRequest.Method = "POST";
                webRequest.KeepAlive = true;

                // GetResponse throws WebException on an HTTP error status, so such a reply goes
                // straight to the catch and its body is never parsed.
                var httpResponse = webRequest.GetResponse();

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    responseData = streamReader.ReadToEnd();
                }

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "Request:" + requestData + ",Response:" + responseData, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), login.userIP);

                // The reply is expected to carry status_code, status_msg and data.otp_id;
                // status_msg becomes errorDesc whatever the outcome.
                JObject parsedresponse = JObject.Parse(responseData);
                statuscode = Convert.ToString(parsedresponse["status_code"]);
                login.errorDesc = Convert.ToString(parsedresponse["status_msg"]);
                login.errorCode = statuscode;

                // otp_id is read before the status check; if the reply has no data object,
                // indexing the null token throws, and the catch leaves errorFlag Y even when
                // status_code was "0".
                login.otpId = Convert.ToString(parsedresponse["data"]["otp_id"]);

                // The status is compared as text; a JSON number 0 and a string "0" both convert to
                // "0", so either form counts as success.
                if (statuscode == "0")
                {
                    login.errorFlag = "N";
                }
                else
                {
                    login.errorCode = statuscode;
                }
            }
            catch (Exception ex)
            {
                // errorDesc and errorCode keep whatever was set before the failure, possibly
                // nothing, and errorFlag stays Y; the log entry carries the request and any
                // response read so far.
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + requestData + ",Response: " + responseData, "E", login.userIP);
            }
            return login;

        }

        /// <summary>
        /// Returns the MD5 digest of input's UTF-8 bytes as lower-case hex, always 32 characters;
        /// "x2" pads each byte to two digits, so byte 10 becomes "0a" and byte 255 becomes "ff".
        /// </summary>
        public static string MD5Hash(string input)
        {
            StringBuilder hash = new StringBuilder();
            MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
            byte[] bytes = md5provider.ComputeHash(new UTF8Encoding().GetBytes(input));

            for (int i = 0; i < bytes.Length; i++)
            {
                hash.Append(bytes[i].ToString("x2"));
            }
            return hash.ToString();
        }

        /// <summary>
        /// Checks an entered OTP for service "60": the OTP is MD5-hashed and sent with login.otpId,
        /// which must hold the otp_id that SendOTP stored, plus the mobile number. Only status_code
        /// "0" sets errorFlag N; any other code replaces the gateway message with a fixed
        /// incorrect-OTP text, and an exception puts its message in errorDesc with ExceptionCode.
        /// </summary>
        public static LoginReq ValidateOTP(LoginReq login)
        {
            DateTime start = System.DateTime.Now;
            string responseData = string.Empty;
            string Logid = string.Empty;
            string requestData = string.Empty;
            string statuscode = string.Empty;

            login.errorFlag = "Y";

            String channelId = "NET";

            string source = "PLCC";
            string signature = string.Empty;
            string apiSecrete = String.Empty;
            string data = string.Empty;

            double millisecond;
            string otp;
            try
            {
                DateTime datenow = DateTime.Now;
                datenow = datenow.ToUniversalTime();
                // Same epoch-millisecond value and signing scheme as in SendOTP; the string form
                // is signed and sent as the timestamp header.
                millisecond = (datenow - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds;

                // A null otp makes MD5Hash throw, so the catch below reports it and nothing is
                // sent to the gateway.
                otp = MD5Hash(login.otp);

                Logid = source + "_" + channelId + "_" + System.Guid.NewGuid().ToString();

                apiSecrete = System.Configuration.ConfigurationManager.AppSettings["APISecreteKey"].ToString();
                data = Convert.ToString(millisecond);

                // Generate signature using data and apiSecret
                signature = getSignature(data, apiSecrete);

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "txn_ref_number: " + Logid + ", data: " + data + ", signature: " + signature, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), login.userIP);

                // Same base URL and query layout as the send call; only the message code after the
                // base differs.
                Uri requestURL = new Uri(System.Configuration.ConfigurationManager.AppSettings["PLCCInfoPDFDEV"].ToString() + "KB0192?vendor_id=INT&format=json&data=");

                // Detail carries only the service, the mobile as entity, the otp_id and the hashed
                // otp_val; the plain OTP never enters the request or either audit entry.
                requestData = new JObject
                {
                    { "header", new JObject
                        {
                            { "msg_code", "KB0192" },
                            { "source", source },
                            { "channel", channelId },
                            { "txn_ref_number", Logid },
                            { "txn_datetime", Convert.ToInt64(millisecond).ToString() },
                            { "ip", login.userIP ?? "" },
                            { "device_id", Dns.GetHostName() },
                            { "api_version", "1.0.0" }
                        }
                    },
                    { "detail", new JObject
                        {
                            { "service_id", "60" },
                            { "entity", login.mobileNo ?? "" },
                            { "otp_id", login.otpId ?? "" },
                            { "otp_val", otp },
                            { "filler1", "" },
                            { "filler2", "" },
                            { "filler3", "" },
                            { "filler4", "" },
                            { "filler5", "" }
                        }
                    }
                }.ToString(Newtonsoft.Json.Formatting.None);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                ServicePointManager.Expect100Continue = false;

                var webRequest = (HttpWebRequest)WebRequest.Create(requestURL + Uri.EscapeDataString(requestData));

                //Set Custom Header
                webRequest.Headers.Add("source", source);
                webRequest.Headers.Add("ref-number", Logid);
                webRequest.Headers.Add("signature", signature);
                webRequest.Headers.Add("timestamp", Convert.ToString(millisecond));

                webRequest.ContentType = "application/json";
                webRequest.Method = "POST";
                webRequest.KeepAlive = true;

                var httpResponse = webRequest.GetResponse();

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    responseData = streamReader.ReadToEnd();
                }

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "Request:" + requestData + ",Response:" + responseData, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), login.userIP);

                JObject parsedresponse = JObject.Parse(responseData);
                statuscode = Convert.ToString(parsedresponse["status_code"]);
                login.errorDesc = Convert.ToString(parsedresponse["status_msg"]);

                if (statuscode == "0")
                {
                    login.errorCode = statuscode;
                    login.errorFlag = "N";
                }
                else
                {
                    login.errorCode = statuscode;
                    // Overrides the gateway's status_msg, so callers see one fixed message
                    // whatever the non-zero code is.
                    login.errorDesc = "Incorrect OTP entered. Please enter correct OTP.";
                }
            }
            catch (Exception ex)
            {
                // Unlike the send calls, the exception text itself reaches the caller here,
                // together with ExceptionCode, while errorFlag stays Y.
                login.errorDesc = ex.Message;
                login.errorCode = Constant.ExceptionCode;
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + requestData + ",Response: " + responseData, "E", login.userIP);
            }
            return login;

        }


        /// <summary>
        /// Returns "N" when at least one authorised DOWNTIME row for productCode and channelId
        /// covers the current database time, otherwise "Y". Any query failure is logged and falls
        /// back to "Y", so a database error reports the product as up.
        /// </summary>
        public static string DownTimeCheck(string productCode, string channelId)
        {
            DateTime start = DateTime.Now;
            string isUp = "Y";

            String connectionStr = ConfigurationManager.ConnectionStrings["OracleConnection"].ConnectionString;
            OracleConnection conn = new OracleConnection(connectionStr);
            // Rows with authz_by NULL are ignored, and both window ends are inclusive against
            // SYSDATE, which is the database server's clock rather than this server's.
            string dbQueryStr = "SELECT COUNT(1) v_found FROM product_downtime_uptime  WHERE product_code = :productCode AND channel_code = :channelId " +
                "AND type_of_period = 'DOWNTIME' AND authz_by IS NOT NULL AND start_date <= SYSDATE AND end_date >= SYSDATE";
            OracleCommand cmd = new OracleCommand(dbQueryStr, conn);
            try
            {
                cmd.Parameters.Add(new OracleParameter("productCode", productCode));
                cmd.Parameters.Add(new OracleParameter("channelId", channelId));
                conn.Open();
                OracleDataReader orcDowntime = cmd.ExecuteReader();
                DataTable dtDowntime = new DataTable();
                dtDowntime.Load(orcDowntime);
                // COUNT always yields exactly one row; Oracle upper-cases the unquoted alias
                // v_found, hence the V_FOUND lookup. Any non-zero count, e.g. two overlapping
                // windows, gives "N".
                if (dtDowntime.Rows.Count > 0)
                {
                    if (Convert.ToString(dtDowntime.Rows[0]["V_FOUND"]) != "0")
                    {
                        isUp = "N";
                    }
                }

            }
            catch (Exception exc)
            {
                ErrorLogging.LogExceptionToDB(exc, MethodBase.GetCurrentMethod().Name, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), "E");
            }
            finally
            {
                conn.Close();
                cmd.Dispose();
            }
            // The event logging has its own empty catch so a logging failure cannot change or
            // block the returned status.
            try
            {
                EventLogging.LogEventToDB(null, MethodBase.GetCurrentMethod().Name, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), "E");
            }
            catch
            {
            }

            return isUp;
        }


        /// <summary>
        /// Keeps the last four characters and turns each earlier one into x: "9876543210" gives
        /// maskBegin 6 and becomes "xxxxxx3210". A four-character value comes back unchanged; a
        /// shorter one makes maskBegin negative, Substring throws, and the empty catch returns it
        /// as given, e.g. "123" stays "123"; null also comes back as null.
        /// </summary>
        public static string GetMaskedValue(String value)
        {
            try
            {
                int maskBegin = value.Length - 4;
                String toAppend = value.Substring(maskBegin, (value.Length - maskBegin));
                string maskAppended = "";
                for (int i = 0; i < maskBegin; i++)
                {
                    maskAppended = maskAppended + "x";
                }
                value = maskAppended + toAppend;
            }
            catch (Exception)
            {
            }
            return value;
        }

        /// <summary>
        /// Same signed gateway call as SendOTP but for service "58", with loan amount, bank name
        /// and account as p1 to p3 instead of partyID. Here otp_id is read only after a "0" status,
        /// and it is also kept in the HTTP session, so this needs a live request with session
        /// state.
        /// </summary>
        public static LoginReq SendOTPNonKBank(LoginReq login)
        {

            DateTime start = System.DateTime.Now;
            string responseData = string.Empty;
            string Logid = string.Empty;
            string requestData = string.Empty;
            string statuscode = string.Empty;

            login.errorFlag = "Y";

            String channelId = "NET";

            string source = "PLCC";
            string signature = string.Empty;
            string apiSecrete = String.Empty;
            string data = string.Empty;

            double millisecond;
            try
            {
                DateTime datenow = DateTime.Now;
                datenow = datenow.ToUniversalTime();
                millisecond = (datenow - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds;

                Logid = source + "_" + channelId + "_" + System.Guid.NewGuid().ToString();

                apiSecrete = System.Configuration.ConfigurationManager.AppSettings["APISecreteKey"].ToString();
                data = Convert.ToString(millisecond);

                // Generate signature using data and apiSecret
                signature = getSignature(data, apiSecrete);

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "txn_ref_number: " + Logid + ", data: " + data + ", signature: " + signature, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), login.userIP);

                Uri requestURL = new Uri(System.Configuration.ConfigurationManager.AppSettings["PLCCInfoPDFDEV"].ToString() + "KB0191?vendor_id=INT&format=json&data=");

                // p1 is Loanamount plus a space, so it always ends with a trailing space, and a
                // null amount is sent as a single space rather than an empty string.
                requestData = new JObject
                {
                    { "header", new JObject
                        {
                            { "msg_code", "KB0191" },
                            { "source", source },
                            { "channel", channelId },
                            { "txn_ref_number", Logid },
                            { "txn_datetime", Convert.ToInt64(millisecond).ToString() },
                            { "ip", login.userIP ?? "" },
                            { "device_id", Dns.GetHostName() },
                            { "api_version", "1.0.0" }
                        }
                    },
                    { "detail", new JObject
                        {
                            { "service_id", "58" },
                            { "entity", login.mobileNo ?? "" },
                            { "isd", "N" },
                            { "otp_id", "" },
                            { "mobile_no", login.mobileNo ?? "" },
                            { "email_id", login.emailId ?? "" },
                            { "p1", login.Loanamount + " " },
                            { "p2", login.Bankname ?? "" },
                            { "p3", login.Account ?? "" },
                            { "p4", "" },
                            { "p5", "" },
                            { "p6", "" },
                            { "p7", "" },
                            { "p8", "" },
                            { "p9", "" },
                            { "p10", "" },
                            { "p11", "" },
                            { "p12", "" },
                            { "p13", "" },
                            { "p14", "" },
                            { "p15", "" },
                            { "filler1", "" },
                            { "filler2", "" },
                            { "filler3", "" },
                            { "filler4", "" },
                            { "filler5", "" }
                        }
                    }
                }.ToString(Newtonsoft.Json.Formatting.None);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                ServicePointManager.Expect100Continue = false;

                var webRequest = (HttpWebRequest)WebRequest.Create(requestURL + Uri.EscapeDataString(requestData));

                //Set Custom Header
                webRequest.Headers.Add("source", source);
                webRequest.Headers.Add("ref-number", Logid);
                webRequest.Headers.Add("signature", signature);
                webRequest.Headers.Add("timestamp", Convert.ToString(millisecond));

                webRequest.ContentType = "application/json";
                webRequest.Method = "POST";
                webRequest.KeepAlive = true;

                var httpResponse = webRequest.GetResponse();

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    responseData = streamReader.ReadToEnd();
                }

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "Request:" + requestData + ",Response:" + responseData, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), login.userIP);

                JObject parsedresponse = JObject.Parse(responseData);
                statuscode = Convert.ToString(parsedresponse["status_code"]);
                login.errorDesc = Convert.ToString(parsedresponse["status_msg"]);
                login.errorCode = statuscode;

                if (statuscode == "0")
                {
                    login.errorFlag = "N";
                    login.otpId = Convert.ToString(parsedresponse["data"]["otp_id"]);
                    // Keeps the otp_id in the session so a later request in the same session can
                    // read it back; outside a request HttpContext.Current is null and this throws
                    // into the catch.
                    HttpContext.Current.Session["NonGalvetroOTPId"] = login.otpId;
                }
                else
                {
                    login.errorCode = statuscode;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + requestData + ",Response: " + responseData, "E", login.userIP);
            }
            return login;

        }

        /// <summary>
        /// Service "58" counterpart of ValidateOTP, with the same request shape and result
        /// handling; login.otpId must already hold the otp_id from the service "58" send, as this
        /// method does not read the session.
        /// </summary>
        public static LoginReq ValidateOTPNonKBank(LoginReq login)
        {
            DateTime start = System.DateTime.Now;
            string responseData = string.Empty;
            string Logid = string.Empty;
            string requestData = string.Empty;
            string statuscode = string.Empty;

            login.errorFlag = "Y";

            String channelId = "NET";

            string source = "PLCC";
            string signature = string.Empty;
            string apiSecrete = String.Empty;
            string data = string.Empty;

            double millisecond;
            string otp;
            try
            {
                DateTime datenow = DateTime.Now;
                datenow = datenow.ToUniversalTime();
                millisecond = (datenow - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds;

                // As in ValidateOTP, a null otp throws here, so the catch reports it and no
                // request is sent.
                otp = MD5Hash(login.otp);

                Logid = source + "_" + channelId + "_" + System.Guid.NewGuid().ToString();

                apiSecrete = System.Configuration.ConfigurationManager.AppSettings["APISecreteKey"].ToString();
                data = Convert.ToString(millisecond);

                // Generate signature using data and apiSecret
                signature = getSignature(data, apiSecrete);

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "txn_ref_number: " + Logid + ", data: " + data + ", signature: " + signature, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), login.userIP);

                Uri requestURL = new Uri(System.Configuration.ConfigurationManager.AppSettings["PLCCInfoPDFDEV"].ToString() + "KB0192?vendor_id=INT&format=json&data=");

                requestData = new JObject
                {
                    { "header", new JObject
                        {
                            { "msg_code", "KB0192" },
                            { "source", source },
                            { "channel", channelId },
                            { "txn_ref_number", Logid },
                            { "txn_datetime", Convert.ToInt64(millisecond).ToString() },
                            { "ip", login.userIP ?? "" },
                            { "device_id", Dns.GetHostName() },
                            { "api_version", "1.0.0" }
                        }
                    },
                    { "detail", new JObject
                        {
                            { "service_id", "58" },
                            { "entity", login.mobileNo ?? "" },
                            { "otp_id", login.otpId ?? "" },
                            { "otp_val", otp },
                            { "filler1", "" },
                            { "filler2", "" },
                            { "filler3", "" },
                            { "filler4", "" },
                            { "filler5", "" }
                        }
                    }
                }.ToString(Newtonsoft.Json.Formatting.None);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                ServicePointManager.Expect100Continue = false;

                var webRequest = (HttpWebRequest)WebRequest.Create(requestURL + Uri.EscapeDataString(requestData));

                //Set Custom Header
                webRequest.Headers.Add("source", source);
                webRequest.Headers.Add("ref-number", Logid);
                webRequest.Headers.Add("signature", signature);
                webRequest.Headers.Add("timestamp", Convert.ToString(millisecond));

                webRequest.ContentType = "application/json";
                webRequest.Method = "POST";
                webRequest.KeepAlive = true;

                var httpResponse = webRequest.GetResponse();

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    responseData = streamReader.ReadToEnd();
                }

                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "Request:" + requestData + ",Response:" + responseData, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), login.userIP);

                JObject parsedresponse = JObject.Parse(responseData);
                statuscode = Convert.ToString(parsedresponse["status_code"]);
                login.errorDesc = Convert.ToString(parsedresponse["status_msg"]);

                if (statuscode == "0")
                {
                    login.errorCode = statuscode;
                    login.errorFlag = "N";
                }
                else
                {
                    login.errorCode = statuscode;
                    login.errorDesc = "Incorrect OTP entered. Please enter correct OTP.";
                }
            }
            catch (Exception ex)
            {
                login.errorDesc = ex.Message;
                login.errorCode = Constant.ExceptionCode;
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + requestData + ",Response: " + responseData, "E", login.userIP);
            }
            return login;

        }


        /// <summary>
        /// Prefers the X-Forwarded-For header, which may hold a comma-separated chain of addresses
        /// and is returned whole, and otherwise uses the connection's remote address; with neither
        /// available it returns an empty string.
        /// </summary>
        private string GetUserIPAddress()
        {
            string userIP = string.Empty;

            if (HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != null)
            {
                userIP = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].ToString();
            }
            else if (HttpContext.Current.Request.UserHostAddress.Length != 0)
            {
                userIP = HttpContext.Current.Request.UserHostAddress;
            }
            return userIP;
        }

        /// <summary>
        /// Computes Base64 of an HMAC-SHA256 over data's UTF-8 bytes, keyed by the UTF-8 bytes of
        /// apiSecrete, so a success is always 44 characters (32 bytes). Both sides must use the
        /// same secret and the same data text for the signatures to match. On failure it logs the
        /// exception and returns null instead of throwing.
        /// </summary>
        private static string getSignature(string data, string apiSecrete)
        {
            string signature = null;

            DateTime start = System.DateTime.Now;

            try
            {
                byte[] key = System.Text.Encoding.UTF8.GetBytes(apiSecrete);

                HMACSHA256 Sig = new HMACSHA256(key);
                Sig.Initialize();

                byte[] b = System.Text.Encoding.UTF8.GetBytes(data);
                // ComputeHash covers all of b in one pass, so the signature depends on every
                // character of the timestamp text, fraction and decimal separator included.
                byte[] sigbytes = Sig.ComputeHash(b);

                signature = System.Convert.ToBase64String(sigbytes);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogExceptionToDB(ex, MethodBase.GetCurrentMethod().Name, start, DateTime.Now, Convert.ToString((DateTime.Now - start).TotalSeconds), "E");
            }
            return signature;
        }

    }
}
