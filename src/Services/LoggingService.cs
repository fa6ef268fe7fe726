/*
 * Holds two logging helpers that never throw to their caller. LogToText writes text to a file,
 * creating the file if it doesn't exist and ignoring any IO error. GetProcParameterString renders
 * an OracleCommand's parameters as a JSON-like string for log messages.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.IO;
using System.Text;

namespace PLCCWebAPI.Services
{
    public class LoggingService
    {
        public static void LogToText(string str, string path)
        {
            try
            {
                // A separator line comes before each appended entry only, so the first entry in a
                // new file has none.
                if (File.Exists(path))
                {
                    using (StreamWriter w = File.AppendText(path))
                    {
                        w.WriteLine("\n---------------------------------------------------------------------------\n");
                        w.WriteLine(str);
                    }
                }
                else //Create file path
                {
                    using (FileStream fs = File.Create(path))
                    {
                        Byte[] title = (new UTF8Encoding(true)).GetBytes(str);
                        fs.Write(title, 0, title.Length);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        public static string GetProcParameterString(OracleCommand cmd)
        {
            string param_value = string.Empty;
            try
            {

                param_value = "{";
                // With no parameters the result is "{}".
                if (cmd.Parameters.Count > 0)
                {
                    for (int k = 0; k < cmd.Parameters.Count; k++)
                    {
                        param_value += "\"" + cmd.Parameters[k].ParameterName + "\":";

                        // DBNull.Value is not null, so a database null takes the other branch and
                        // is written as "".
                        if (cmd.Parameters[k].Value == null)
                        {
                            param_value += "null";
                        }
                        else
                        {
                            // Every value is quoted whatever its type: p1=5 and p2=null give
                            // {"p1":"5","p2":null}.
                            param_value += "\"" + Convert.ToString(cmd.Parameters[k].Value) + "\"";
                        }
                        if (k != cmd.Parameters.Count - 1)
                        {
                            param_value += ",";
                        }
                    }
                }
                param_value += "}";
            }
            catch (Exception ex)
            {
                // On failure, the partly built string is still returned.
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", System.Reflection.MethodBase.GetCurrentMethod().Name, Convert.ToString(ex.Message), "E", "");
            }
            return param_value;
        }
    }
}
