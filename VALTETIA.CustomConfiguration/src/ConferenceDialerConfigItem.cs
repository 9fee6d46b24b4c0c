/*
 * Holds three strings (passcode normalisation, host code normalisation and passcode tokens) and
 * stores them under fixed keys in a SerializationInfo. The three-argument constructor and
 * Deserialize both end in Validate. Validate rejects null but accepts empty strings, so the empty
 * values set by the parameterless constructor pass. SerializedConfigurationItem builds this item
 * through that parameterless constructor and then calls Deserialize.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace VALTETIA.CustomConfiguration
{
    public class ConferenceDialerConfigItem  : ISerializedConfigurationItem
    {
        /// <summary>
        /// These key texts are what stored files contain. Changing one makes GetString throw
        /// SerializationException when it reads files written with the old text.
        /// </summary>
        private const String PasscodeNormalisationKey = "PasscodeNotmalisation";
        private const String HostCodeNormalisationKey = "HostcodeNormalisation";
        private const String PasscodeTokenKey = "PasscodeToken";


        public String PasscodeNormalisation { get; private set; }
        public String HostcodeNormalisation { get; private set; }
        public String PasscodeTokens { get; private set; }


        public ConferenceDialerConfigItem()
        {
            PasscodeNormalisation = string.Empty;
            HostcodeNormalisation = string.Empty;
            PasscodeTokens = string.Empty;
        }
        public ConferenceDialerConfigItem(String passcodeNormalisation, String hostcodeNormalisation, String passcodeToken)
        {
            PasscodeNormalisation = passcodeNormalisation;
            HostcodeNormalisation = hostcodeNormalisation;
            PasscodeTokens = passcodeToken;
            Validate();
        }

        /// <summary>
        /// Only null is refused, and the ArgumentNullException names the property that failed.
        /// </summary>
        public void Validate()
        {
            if (PasscodeNormalisation == null)
            {
                throw new ArgumentNullException("PasscodeNormalisation");
            }
            if (HostcodeNormalisation == null)
            {
                throw new ArgumentNullException(HostCodeNormalisationKey);
            }
            if (PasscodeTokens == null)
            {
                throw new ArgumentNullException("PasscodeTokens");
            }
        }

        #region ISerializedConfigurationItem Members

        public void Serialize(SerializationInfo info)
        {
            info.AddValue(PasscodeNormalisationKey, PasscodeNormalisation);
            info.AddValue(HostCodeNormalisationKey, HostcodeNormalisation);
            info.AddValue(PasscodeTokenKey, PasscodeTokens);
        }

        /// <summary>
        /// Every key must be present, or GetString throws SerializationException before Validate
        /// runs.
        /// </summary>
        public void Deserialize(SerializationInfo info)
        {
            PasscodeNormalisation = info.GetString(PasscodeNormalisationKey);
            HostcodeNormalisation = info.GetString(HostCodeNormalisationKey);
            PasscodeTokens = info.GetString(PasscodeTokenKey);
            Validate();
        }

        /// <summary>
        /// Example: values a, b and c give
        /// PasscodeNormalisation='a',HostcodeNormalisation='b',PasscodeTokens='c'.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("PasscodeNormalisation='" + PasscodeNormalisation + "',");
            sb.Append("HostcodeNormalisation='" + HostcodeNormalisation + "',");
            sb.Append("PasscodeTokens='" + PasscodeTokens + "'");

            return sb.ToString();
        }
        #endregion
    }
}
