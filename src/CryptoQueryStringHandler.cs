/*
 * Encrypts a set of query-string pairs into one URL-safe token that carries details on to another
 * page.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace FT.TradingBL
{
    public static class CryptoQueryStringHandler
    {
        // AES under the SHA-256 of the key text, the random IV in front, Base64, URL-encoded.
        public static string EncryptQueryStrings(NameValueCollection data, string key)
        {
            // Pairs follow AllKeys order with values unescaped, so {UserID:U1, GroupId:G1} gives
            // UserID=U1&GroupId=G1.
            string query = string.Join("&", data.AllKeys.Select(name => name + "=" + data[name]));
            // Aes.Create picks a fresh random IV, so the same data encrypts differently on each
            // call, and the defaults are CBC with PKCS7 padding.
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                byte[] plain = Encoding.UTF8.GetBytes(query);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                // The 16-byte IV leads the output so a reader can split it off before decrypting.
                return HttpUtility.UrlEncode(Convert.ToBase64String(aes.IV.Concat(cipher).ToArray()));
            }
        }
    }
}
