/*
 * Reads values from the current request's ASP.NET session, and GetLoggedinUser is null when no
 * "User" entry is stored.
 */
using System.Web;

namespace FT
{
    public static class SessionManager
    {
        public static User GetLoggedinUser
        {
            get { return (User)GetSessionObject("User"); }
        }

        public static object GetSessionObject(string key)
        {
            return HttpContext.Current.Session[key];
        }
    }
}
