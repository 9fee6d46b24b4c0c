using System;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace VALTETIA.Common
{
    public static class IsoUtilities
    {
        public static string DesktopIsoCode
        {
            get 
            {
                // CurrentRegion follows the user's regional settings; the code is lower-cased
                // before the table lookup.
                return RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLowerInvariant(); 
            }
        }

        public static string DesktopCountryCode
        {
            get 
            {
                short callingCode = IsoUtilities.IsoToCallingCode(IsoUtilities.DesktopIsoCode);
                // A negative result means the ISO code was not in the table.
                if (callingCode <= 0)
                {
                    return string.Empty;
                }
                return callingCode.ToString();
            }
        }

        public static short IsoToCallingCode(string iso)
        {
            short callingCode = -1;

            if (!String.IsNullOrEmpty(iso))
            {
                BinaryReader reader = new BinaryReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(DataFiles.UrlData));

                // Layout: first half holds 2-char ISO codes, second half the 2-byte codes; the
                // range is given in entries, as Length/4.
                callingCode = IsoToCallingCode(reader, iso, 0, reader.BaseStream.Length / 4);
                reader.Close();
            }
            return callingCode;
        }

        private static short IsoToCallingCode(BinaryReader br, string iso, long low, long high)
        {
            if (low > high)
            {
                return -1;
            }
            long mid = (long)Math.Floor((low + high) / 2.0);
            // Each char is read as one byte, so each key takes two bytes and the table must be
            // sorted in ordinal byte order.
            br.BaseStream.Seek(mid * 2, SeekOrigin.Begin);
            string tmpIso = new string(br.ReadChars(2));
            // The comparison is ordinal, so it agrees with the table's sort order whatever the
            // culture; the keys are lower-case.
            int result = String.CompareOrdinal(iso, tmpIso);
            if (result == 0)
            {
                // The matching code sits at the same slot index in the second half of the file.
                br.BaseStream.Seek((br.BaseStream.Length / 2) + (mid * 2), SeekOrigin.Begin);
                return br.ReadInt16();
            }
            else if (result < 0)
            {
                return IsoToCallingCode(br, iso, low, mid - 1);
            }
            else
            {
                return IsoToCallingCode(br, iso, mid + 1, high);
            }
        }

        public static string IpToIso(IPAddress ipAddress)
        {
            string iso = null;

            if (ipAddress != null)
            {
                uint ip = 0;
                if (StringToIp(ipAddress.ToString(), out ip))
                {
                    BinaryReader reader = new BinaryReader(IpToCountryUpdater.CurrentData);
                    // Layout: 4-byte range starts first, ISO codes after them; a hit reads entry
                    // mid and mid+1 as [start, end).
                    long recordCount = reader.BaseStream.Length / 6; //4 byte ip meta data + 2 byte ISO code = 6 bytes
                    // The high bound is the last entry but one: the last entry only ends the range
                    // before it, and has no entry after it to end its own.
                    string tempIso = IpToIso(reader, ip, 0, recordCount - 2);
                    reader.Close();
                    // Strips non-letters, so padding or a blank entry gives an empty string and
                    // null is returned.
                    tempIso = Regex.Replace(tempIso, @"[^a-zA-Z]", string.Empty);
                    if (!String.IsNullOrEmpty(tempIso) && tempIso.Length == 2)
                    {
                        // Only countries that have a calling code are returned.
                        if (IsoUtilities.IsoToCallingCode(tempIso) > 0)
                        {
                            iso = tempIso;
                        }
                    }
                }
            }

            return iso;
        }

        private static string IpToIso(BinaryReader br, uint ip, long low, long high)
        {
            if (low > high)
            {
                return string.Empty;
            }
            long mid = (long)Math.Floor((low + high) / 2.0); 
            br.BaseStream.Seek(mid * 4, SeekOrigin.Begin);
            uint[] ipRange = { br.ReadUInt32(), br.ReadUInt32() };
            if (ipRange[0] <= ip && ip < ipRange[1])
            {
                //4 byte ip meta data + upto 2 byte ISO country code
                long isoOffset = 
                    br.BaseStream.Length / 6 * 4 +  //ISO data starts from this point - offset /
                    (br.BaseStream.Position - 8) / 2;  //ISO data for current IP starts from this point
                br.BaseStream.Seek(isoOffset, SeekOrigin.Begin);
                return new string(br.ReadChars(2));
            }
            else if (ip < ipRange[0])
            {
                return IpToIso(br, ip, low, mid - 1);
            }
            else
            {
                return IpToIso(br, ip, mid + 1, high);
            }
        }
        
        private static bool StringToIp(string ipAddr, out uint ip)
        {
            bool result = false;
            // IPv6 text, an IPv4-mapped address included, holds a ':' and returns false; each part
            // must parse or Convert throws.
            string[] ipTokens = ipAddr.Split('.');
            ip = 0;
            if (ipTokens.Length == 4 && ipAddr.IndexOf(':') < 0)
            {
                ip = 
                    ((uint)16777216) * Convert.ToUInt32(ipTokens[0]) +
                    ((uint)65536) * Convert.ToUInt32(ipTokens[1]) +
                    ((uint)256) * Convert.ToUInt32(ipTokens[2]) +
                    Convert.ToUInt32(ipTokens[3]);
                result = true;
            }
            return result;
        }
    }
}
