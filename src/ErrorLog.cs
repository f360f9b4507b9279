/*
 * Appends one line per exception to the file named by the ErrorLogFile app setting, mapped from a
 * virtual path, and adds the stack trace only when status is exactly "Y".
 */
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace FT.GenericBL
{
    public static class ErrorLog
    {
        public static void WriteLog(string source, string method, string status, Exception ex)
        {
            string entry = DateTime.Now + " | " + source + " | " + method + " | " + ex.Message + Environment.NewLine;
            if (status == "Y")
            {
                entry += ex.StackTrace + Environment.NewLine;
            }
            // AppendAllText creates the file when it does not exist yet.
            File.AppendAllText(HostingEnvironment.MapPath(ConfigurationManager.AppSettings["ErrorLogFile"]), entry);
        }
    }
}
