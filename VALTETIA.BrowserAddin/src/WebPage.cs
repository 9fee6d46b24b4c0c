/*
 * Works out which country a browsed page belongs to, for locale-based matching. The constructor
 * takes the country from the host's last label if that label yields a calling code. Otherwise it
 * uses the first IPv4 address that IpToIso maps, and failing that the desktop ISO. A per-URL
 * override from the configuration, when present, then sets IsoCode. DefaultCountryRule and the
 * custom pattern and range rule lists are built lazily on first access and cached. The rule lists
 * are fetched using the URL and any resolved addresses.
 */
using log4net;
using log4net.Config;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;

using VALTETIA.Common;
using VALTETIA.CustomConfiguration;

namespace VALTETIA.BrowserAddin
{
    public class WebPage : ILocale
    {
        private IPAddress[] addresses;

        private CountryRule defaultCountryRule;

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private List<IPatternMatchingRule> patternRules;

        private List<IRangeMatchingRule> rangeRules;

        private String isoCode = String.Empty;
        public String IsoCode
        {
            get
            {
                return isoCode;
            }

            set
            {
                isoCode = value;
                // Clearing the cache makes DefaultCountryRule rebuild from the new code. Note that
                // it follows IsoCode, not DefaultIsoCode.
                defaultCountryRule = null;
            }
        }

        public String DefaultIsoCode { get; private set; }

        public String Url { get; private set; }

        public CountryRule DefaultCountryRule
        {
            get
            {
                // Built lazily. A code that isn't two letters, isn't a known country or has no
                // positive calling code gives a rule with an empty calling code.
                if (defaultCountryRule == null)
                {
                    String callingCode = String.Empty;
                    // The name check guards against two-letter strings that are not countries, for
                    // example a host ending "xx".
                    if (isoCode.Length == 2 && (CountryNames.Instance.IsoToName(isoCode) != null))
                    {
                        Int16 cc = IsoUtilities.IsoToCallingCode(isoCode);
                        callingCode = cc > 0 ? cc.ToString() : String.Empty;
                    }

                    defaultCountryRule = new CountryRule(callingCode);
                }

                return defaultCountryRule;
            }
        }

        public List<IPatternMatchingRule> CustomPatternMatchingRules
        {
            get
            {
                if (patternRules == null)
                {
                    // Fetched once per page. The addresses are null when the URL is not http(s),
                    // when the regex did not match, or when DNS failed.
                    patternRules = ApplicationConfiguration.GetBrowserPatternMatchingRules(Url, addresses);
                }

                return patternRules;
            }
        }

        public List<IRangeMatchingRule> CustomRangeMatchingRules
        {
            get
            {
                if (rangeRules == null)
                {
                    rangeRules = ApplicationConfiguration.GetBrowserRangeMatchingRules(Url, addresses);
                }

                return rangeRules;
            }
        }

        public String CustomPasscodeTokens
        {
            get { return String.Empty; }
        }

        public WebPage(String pageUrl)
        {
            Url = pageUrl;
            String defaultIso = IsoUtilities.DesktopIsoCode;
            DefaultIsoCode = defaultIso;

            Match matchUrl = new Regex(@"^(?<proto>\w+)://(?<host>[^/:]+)?(?<port>:\d+)?/").Match(Url);
            if (matchUrl.Success)
            {
                String protocol = matchUrl.Result("${proto}");

                if (protocol.Length > 0)
                {
                    if (protocol.Equals("http") || protocol.Equals("https"))
                    {
                        String hostName = matchUrl.Result("${host}");

                        IPHostEntry entry;
                        try
                        {
                            // A DNS failure is only logged; addresses stays null, and the code
                            // below then relies on the host label or the desktop ISO.
                            entry = Dns.GetHostEntry(hostName);
                            addresses = entry.AddressList;
                        }
                        catch (Exception e)
                        {
                            logger.Warn(@"GetHostEntry failure : ", e);
                        }

                        String[] parts = hostName.Split('.');
                        DefaultIsoCode = parts[parts.Length - 1];

                        Int16 cc = -1;
                        if (!String.IsNullOrEmpty(DefaultIsoCode) && (DefaultIsoCode.Length == 2))
                        {
                            cc = IsoUtilities.IsoToCallingCode(DefaultIsoCode);
                        }
                        // A label such as "com" is not two letters, so cc stays -1. The code then
                        // falls back to the desktop ISO, unless a resolved IPv4 address maps to a
                        // country.
                        if (cc < 0)
                        {
                            DefaultIsoCode = defaultIso;
                            if (addresses != null)
                            {
                                foreach (IPAddress addr in addresses)
                                {
                                    // Only IPv4 addresses are passed to IpToIso, and the first
                                    // address that returns a non-empty code wins.
                                    if (addr.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        String iso = IsoUtilities.IpToIso(addr);
                                        if (!String.IsNullOrEmpty(iso))
                                        {
                                            DefaultIsoCode = iso;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            BrowserConfiguration cfg = ConfigurationManager.Instance.Configuration;
            // A per-URL override wins over the derived code. The field is written directly, so no
            // cached rule needs clearing at this point.
            isoCode = cfg.IsoOverride[Url] ?? DefaultIsoCode;
        }

        public override String ToString()
        {
            return "IsoCode =" + IsoCode + "\nDefaultIsoCode =" + DefaultIsoCode + "\nUrl =" + Url +
                "\nDef Country =" + (defaultCountryRule == null ? "null" : defaultCountryRule.ToString()) + "\n";
        }
    }
}
