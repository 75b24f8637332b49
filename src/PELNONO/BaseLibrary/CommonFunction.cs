using System;
using System.Globalization;
using System.Text;
using System.Web;

namespace PELNONO.BaseLibrary
{
    public static class CommonFunction
    {
        /// <summary>
        /// The app sends dates as dd/MM/yyyy; this gives MM/dd/yyyy, the order the callers read
        /// (the first part is the month) and hand on to the database. Text that is not a
        /// dd/MM/yyyy date is returned unchanged.
        /// </summary>
        public static string DateConvert(string date)
        {
            DateTime value;
            if (DateTime.TryParseExact((date ?? "").Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            return date;
        }

        /// <summary>
        /// Encodes a value for a query string of a mail link. No caller passes a key.
        /// </summary>
        public static string Encrypt(string text, string key = null)
        {
            return HttpUtility.UrlEncode(EncryptBase64(text));
        }

        public static string EncryptBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        /// <summary>
        /// Undoes [dbo].[FnEncSHAPwd], which stores a password as the base64 text of its UTF-8 bytes.
        /// </summary>
        public static string DecryptPwd(string password)
        {
            if (string.IsNullOrEmpty(password)) return "";
            return Encoding.UTF8.GetString(Convert.FromBase64String(password));
        }
    }
}
