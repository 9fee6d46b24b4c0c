/*
 * Extension methods on String that find a web address in text and make sure it carries a scheme.
 * FindUrl returns the first match, passed through NormaliseUrl, or an empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace VALTETIA.Common
{
    public static class WebConference
    {
        static Regex urlMatchingExpression = 
            new Regex(UrlMatchingPattern,RegexOptions.Compiled);
        private const String UrlMatchingPattern =
            @"\b(([\w-]+://?|www[.])[^\s()<>]+(?:\([\w\d]+\)|([^\s\p{P}]|/)))";

        public static String FindUrl( this String text ) 
        {
            String url = String.Empty;
            if (!String.IsNullOrEmpty(text))
            {
                Match match = urlMatchingExpression.Match(text);
                if (match.Success)
                {
                    url = NormaliseUrl(match.Value);
                }
            }

            return url;
        }

        public static Boolean IsUrl(this String url)
        {
            Boolean isUrl = false;
            if (!String.IsNullOrEmpty(url))
            {
                isUrl = url.StartsWith(Uri.UriSchemeHttp + Uri.SchemeDelimiter) || 
                        url.StartsWith(Uri.UriSchemeHttps + Uri.SchemeDelimiter);
            }
            return isUrl;
        }

        public static String NormaliseUrl(this String url)
        {
            String normalised = url;

            // Only text without a scheme of its own ("www." found by FindUrl) gets http.
            if (!String.IsNullOrEmpty(url) && !url.IsUrl() && !Regex.IsMatch(url, @"^[\w-]+://?"))
            {
                normalised = Uri.UriSchemeHttp + Uri.SchemeDelimiter + url;
            }

            return normalised;
        }
    }
}
