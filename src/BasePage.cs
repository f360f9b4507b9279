/*
 * Holds the shared relative folder that style sheet links are built from.
 */
using System.Web.UI;

namespace FT
{
    public class BasePage : Page
    {
        public static string CSSFolder = "css/";
    }
}
