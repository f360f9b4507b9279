/*
 * Exposes the BACKOFFICE_VIEW_STATUS app setting, read afresh on each access and null when absent.
 */
using System.Configuration;

namespace FT.GenericBL
{
    public static class ConfigManager
    {
        public static string BACKOFFICE_VIEW_STATUS
        {
            get { return ConfigurationManager.AppSettings["BACKOFFICE_VIEW_STATUS"]; }
        }
    }
}
