/*
 * Derives a per-session key by hashing user, group, a number and the ASP.NET session id with
 * SHA-256, returned as hex text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace FT.TradingBL
{
    public static class CommonMethods
    {
        // The same within one ASP.NET session, different across sessions.
        public static string GetSessionId(string userId, string groupId, int number)
        {
            string text = userId + "|" + groupId + "|" + number + "|" + HttpContext.Current.Session.SessionID;
            using (SHA256 sha = SHA256.Create())
            {
                // BitConverter gives upper-case hex pairs joined by dashes, so removing them
                // leaves 64 characters for the 32 hash bytes.
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
            }
        }
    }
}
