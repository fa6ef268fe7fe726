/*
 * Writes audit, error and event rows into three tables through one helper, LogToCCDB, which runs
 * the insert it is given on a connection of its own. The public methods only choose the table and
 * build the named parameters. Error rows take the exception's Message as the message and its
 * ToString, which holds the type, message and stack trace, as the trace. Because LogToCCDB catches
 * every exception, a caller can log from inside its own catch block without risking a second
 * exception.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Configuration;

namespace PLCCWebAPI.Services
{
    /// <summary>
    /// Writes one audit or error row to the CC database. A failure to log is swallowed, so logging
    /// never throws to the caller.
    /// </summary>
    public class ErrorLogging
    {
        /// <summary>
        /// Start and end times are passed as DateTime values, and the elapsed time is passed as
        /// text that the caller has already formatted.
        /// </summary>
        public static void LogAuditToCCDB(string appName, string methodName, string message, DateTime startTime, DateTime endTime, string elapsedSeconds, string userIP)
        {
            LogToCCDB("insert into PLCC_AUDIT_LOG (APP_NAME, METHOD_NAME, MESSAGE, START_TIME, END_TIME, ELAPSED_SECONDS, USER_IP) values (:appName, :methodName, :message, :startTime, :endTime, :elapsedSeconds, :userIP)",
                new OracleParameter("appName", appName), new OracleParameter("methodName", methodName), new OracleParameter("message", message),
                new OracleParameter("startTime", startTime), new OracleParameter("endTime", endTime), new OracleParameter("elapsedSeconds", elapsedSeconds), new OracleParameter("userIP", userIP));
        }

        /// <summary>
        /// Unlike LogExceptionToDB, this records the app name and the client IP but no timings. ex
        /// must not be null, since ex.Message is read here, before LogToCCDB's catch is reached.
        /// </summary>
        public static void LogErrorToCCDB(Exception ex, string appName, string methodName, string details, string logType, string userIP)
        {
            LogToCCDB("insert into PLCC_ERROR_LOG (APP_NAME, METHOD_NAME, ERROR_MSG, STACK_TRACE, DETAILS, LOG_TYPE, USER_IP) values (:appName, :methodName, :errorMsg, :stackTrace, :details, :logType, :userIP)",
                new OracleParameter("appName", appName), new OracleParameter("methodName", methodName), new OracleParameter("errorMsg", ex.Message),
                new OracleParameter("stackTrace", ex.ToString()), new OracleParameter("details", details), new OracleParameter("logType", logType), new OracleParameter("userIP", userIP));
        }

        /// <summary>
        /// Fills the timing columns of PLCC_ERROR_LOG, and this insert sets no APP_NAME or USER_IP.
        /// </summary>
        public static void LogExceptionToDB(Exception ex, string methodName, DateTime startTime, DateTime endTime, string elapsedSeconds, string logType)
        {
            LogToCCDB("insert into PLCC_ERROR_LOG (METHOD_NAME, ERROR_MSG, STACK_TRACE, START_TIME, END_TIME, ELAPSED_SECONDS, LOG_TYPE) values (:methodName, :errorMsg, :stackTrace, :startTime, :endTime, :elapsedSeconds, :logType)",
                new OracleParameter("methodName", methodName), new OracleParameter("errorMsg", ex.Message), new OracleParameter("stackTrace", ex.ToString()),
                new OracleParameter("startTime", startTime), new OracleParameter("endTime", endTime), new OracleParameter("elapsedSeconds", elapsedSeconds), new OracleParameter("logType", logType));
        }

        /// <summary>
        /// It is internal so that EventLogging can share it. The parameters must come in the order
        /// of the binds in sql, since ODP.NET binds by position by default.
        /// </summary>
        internal static void LogToCCDB(string sql, params OracleParameter[] parameters)
        {
            // Any failure, from a missing connection string to a failed insert, is dropped here,
            // so the row is lost and nothing reports it.
            try
            {
                using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["GalvetroORACLECC"].ConnectionString))
                {
                    OracleCommand cmd = new OracleCommand(sql, conn);
                    foreach (OracleParameter parameter in parameters)
                    {
                        cmd.Parameters.Add(parameter);
                    }
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Writes one event row to the CC database; like ErrorLogging, it never throws.
    /// </summary>
    public class EventLogging
    {
        /// <summary>
        /// Goes through ErrorLogging.LogToCCDB, so it uses the same connection string and also
        /// stays silent on failure.
        /// </summary>
        public static void LogEventToDB(string eventDetail, string methodName, DateTime startTime, DateTime endTime, string elapsedSeconds, string logType)
        {
            ErrorLogging.LogToCCDB("insert into PLCC_EVENT_LOG (EVENT_DETAIL, METHOD_NAME, START_TIME, END_TIME, ELAPSED_SECONDS, LOG_TYPE) values (:eventDetail, :methodName, :startTime, :endTime, :elapsedSeconds, :logType)",
                new OracleParameter("eventDetail", eventDetail), new OracleParameter("methodName", methodName), new OracleParameter("startTime", startTime),
                new OracleParameter("endTime", endTime), new OracleParameter("elapsedSeconds", elapsedSeconds), new OracleParameter("logType", logType));
        }
    }
}
