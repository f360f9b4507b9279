using System.Web;

namespace FT
{
    public static class Utility
    {
        public static string IncludeCSS(string product)
        {
            return "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + BasePage.CSSFolder + product + ".css\" />";
        }

        // Mono's browser data knows no current phone, so the User-Agent decides too.
        public static bool IsMobileDevice()
        {
            HttpRequest request = HttpContext.Current.Request;
            return request.Browser.IsMobileDevice || (request.UserAgent ?? string.Empty).Contains("Mobile");
        }
    }
}
