/*
 * Reads product and stack-trace settings from appSettings on every access, with no caching.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace FT.GenericBL
{
    public static class GenericConfigManager
    {
        public static string EXCEPTION_STACKTRACE_STATUS
        {
            get { return ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]; }
        }

        // Keyed by product code in upper case.
        public static Dictionary<string, string> SSO_PRODUCT_LIST
        {
            // For example, "NetNet, wms" gives NETNET to NetNet and WMS to wms, the value being
            // the trimmed code, and codes equal but for case make ToDictionary throw.
            get { return ConfigurationManager.AppSettings["SSO_PRODUCT_LIST"].Split(',').Select(p => p.Trim()).ToDictionary(p => p.ToUpper()); }
        }
    }
}
