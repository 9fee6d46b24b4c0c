using System;
using System.Net;
using System.Text.RegularExpressions;

namespace VALTETIA.Extensions
{
    public static class ExtensionUtilities
    {
        /// <summary>
        /// Keeps only the digits and a '+', so numbers written with spaces, dashes, dots or
        /// brackets compare equal.
        /// </summary>
        public static string CleanNumber(this string number)
        {
            return Regex.Replace(number, @"[^0-9\+]", string.Empty);
        }

        /// <summary>
        /// Throws an ArgumentException when the expression does not compile.
        /// </summary>
        public static void ValidateRegExp(string expression)
        {
            new Regex(expression);
        }

        /// <summary>
        /// Throws an ArgumentException when the text is not a dotted IPv4 or an IPv6 address.
        /// </summary>
        public static void ValidateIPAddress(string address)
        {
            IPAddress parsed;
            if (!IPAddress.TryParse(address, out parsed) ||
                (parsed.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && address.Split('.').Length != 4))
            {
                throw new ArgumentException("Invalid IP address: " + address);
            }
        }
    }
}
