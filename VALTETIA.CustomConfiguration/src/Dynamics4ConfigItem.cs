/*
 * Settings for the Dynamics4_0 CRM adapter: a server URL and an organisation name, written under
 * two keys and both required to be non-empty. CrmIntegrationConfigItem.Deserialize creates an
 * empty item and then fills it through Deserialize. Callers can also build one directly with both
 * values.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

using Galdevia.VALTETIA.CrmIntegration.Types;

namespace VALTETIA.CustomConfiguration
{
    public class Dynamics4ConfigItem : BaseCrmConfigItem
    {
        private const String DynamicsServerUrlKey = "Dynamics4ServerUrl";
        private const String DynamicsOrganisationNameKey = "OrganisationName";


        public String ServerUrl { get; private set; }
        public String OrganisationName { get; private set; }


        public override CrmAdapterType CrmType
        {
            get { return CrmAdapterType.Dynamics4_0; }
        }

        /// <summary>
        /// Empty values fail Validate, so an item made here is valid only after Deserialize.
        /// </summary>
        public Dynamics4ConfigItem()
        {
            ServerUrl = string.Empty;
            OrganisationName = string.Empty;
        }
 
        public Dynamics4ConfigItem(String serverUrl, String orgName)
        {
            ServerUrl = serverUrl;
            OrganisationName = orgName;

            Validate();
        }

        /// <summary>
        /// Rejects empty strings as well as null, unlike ConferenceDialerConfigItem, which accepts
        /// empty ones.
        /// </summary>
        public override void Validate()
        {
            if (String.IsNullOrEmpty(ServerUrl))
            {
                throw new ArgumentException("ServerUrl");
            }
            if (String.IsNullOrEmpty(OrganisationName))
            {
                throw new ArgumentException(DynamicsOrganisationNameKey);
            }
        }

        public override void Serialize(SerializationInfo info)
        {
            info.AddValue(DynamicsServerUrlKey, ServerUrl);
            info.AddValue(DynamicsOrganisationNameKey, OrganisationName);
        }

        /// <summary>
        /// A missing key makes GetString throw SerializationException before Validate runs.
        /// </summary>
        public override void Deserialize(SerializationInfo info)
        {
            ServerUrl = info.GetString(DynamicsServerUrlKey);
            OrganisationName = info.GetString(DynamicsOrganisationNameKey);
            Validate();
        }

        /// <summary>
        /// Example: ServerUrl s and organisation o give
        /// CrmAdapterType='Dynamics4_0',ServerUrl='s',OrganisationName='o'.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(base.ToString() + ",");
            sb.Append("ServerUrl='" + ServerUrl + "',");
            sb.Append("OrganisationName='" + OrganisationName + "'");

            return sb.ToString();
        }
    }
}
