/*
 * Keeps authentication log rows in PLCC_AUTH_LOG, on the database named by the GalvetroORACLECC
 * connection string. SaveAuthLog writes a row and getAuthLogDetails finds it again through its
 * PASSWORD column, for which getAutouniquepassword makes values. Each method opens and closes its
 * own connection.
 */
using Oracle.ManagedDataAccess.Client;
using PLCCWebAPI.Models;
using System;
using System.Configuration;
using System.Data;

namespace PLCCWebAPI.Services
{
    /// <summary>
    /// Stores authentication log rows in the CC database and reads them back by their password.
    /// </summary>
    public class AuthLogService
    {
        /// <summary>
        /// A new GUID on each call, so no two rows share a password.
        /// </summary>
        public static string getAutouniquepassword()
        {
            // The "N" format gives 32 hex digits with no hyphens, and ToUpper turns the letters
            // into capitals, e.g. 3F2504E04F8911D39A0C0305E82C3301.
            return Guid.NewGuid().ToString("N").ToUpper();
        }

        public static void SaveAuthLog(AuthLog authLog)
        {
            using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["GalvetroORACLECC"].ConnectionString))
            {
                // ODP.NET binds parameters by position unless BindByName is set, so the parameters
                // below must be added in the same order as the binds in the SQL.
                OracleCommand cmd = new OracleCommand("insert into PLCC_AUTH_LOG (MOBILE_NO, DATE_OF_BIRTH, EMAIL_ID, PARTY_ID, PASSWORD, CHANNEL_ID, IS_ACTIVE, USER_IP) values (:mobileNo, :dateOfBirth, :emailId, :partyId, :password, :channelId, :isActive, :userIP)", conn);
                cmd.Parameters.Add(new OracleParameter("mobileNo", authLog.mobileNo));
                cmd.Parameters.Add(new OracleParameter("dateOfBirth", authLog.dateOfBirth));
                cmd.Parameters.Add(new OracleParameter("emailId", authLog.emailId));
                cmd.Parameters.Add(new OracleParameter("partyId", authLog.partyId));
                cmd.Parameters.Add(new OracleParameter("password", authLog.password));
                cmd.Parameters.Add(new OracleParameter("channelId", authLog.channelId));
                // The bool is stored as 1 or 0, and getAuthLogDetails turns it back into a bool by
                // comparing with 1.
                cmd.Parameters.Add(new OracleParameter("isActive", authLog.isActive ? 1 : 0));
                cmd.Parameters.Add(new OracleParameter("userIP", authLog.userIP));
                // The connection is opened only once the command is ready, and the using block
                // closes it even when the insert throws.
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads the row stored with this password; isResult is false when there is none.
        /// </summary>
        public static AuthLog getAuthLogDetails(string password)
        {
            // Starting from a blank AuthLog means that when no row matches, the caller gets this
            // object with isResult still false, not null.
            AuthLog authLog = new AuthLog();
            using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["GalvetroORACLECC"].ConnectionString))
            {
                OracleCommand cmd = new OracleCommand("select LOGIN_ID, MOBILE_NO, DATE_OF_BIRTH, EMAIL_ID, PARTY_ID, PASSWORD, CHANNEL_ID, IS_ACTIVE, USER_IP from PLCC_AUTH_LOG where PASSWORD = :password", conn);
                cmd.Parameters.Add(new OracleParameter("password", password));
                conn.Open();
                DataTable dtAuthLog = new DataTable();
                dtAuthLog.Load(cmd.ExecuteReader());
                // If several rows share the password, each row overwrites the fields in turn, so
                // the values of the last row read are returned.
                foreach (DataRow drAuthLog in dtAuthLog.Rows)
                {
                    authLog.loginId = Convert.ToString(drAuthLog["LOGIN_ID"]);
                    authLog.mobileNo = Convert.ToString(drAuthLog["MOBILE_NO"]);
                    // A null date is kept as null, because Convert.ToString would turn DBNull into
                    // an empty string, as it does for the other columns.
                    authLog.dateOfBirth = drAuthLog["DATE_OF_BIRTH"] == DBNull.Value ? null : Convert.ToString(drAuthLog["DATE_OF_BIRTH"]);
                    authLog.emailId = Convert.ToString(drAuthLog["EMAIL_ID"]);
                    authLog.partyId = Convert.ToString(drAuthLog["PARTY_ID"]);
                    authLog.password = Convert.ToString(drAuthLog["PASSWORD"]);
                    authLog.channelId = Convert.ToString(drAuthLog["CHANNEL_ID"]);
                    // Any value other than 1 reads as inactive, and a null IS_ACTIVE makes
                    // Convert.ToInt32 throw.
                    authLog.isActive = Convert.ToInt32(drAuthLog["IS_ACTIVE"]) == 1;
                    authLog.userIP = Convert.ToString(drAuthLog["USER_IP"]);
                    authLog.isResult = true;
                }
            }
            return authLog;
        }
    }
}
