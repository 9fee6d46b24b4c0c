/*
 * Holds the four connection values for the Sfdc adapter and moves them to and from a
 * SerializationInfo under fixed key names. Both the four-argument constructor and Deserialize end
 * in Validate, so a finished item has no null or empty value. On load, CrmIntegrationConfigItem
 * reads the adapter type, creates this class with the parameterless constructor and then calls
 * Deserialize.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

using Galdevia.VALTETIA.CrmIntegration.Types;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// CRM connection for the Sfdc adapter; all four values are required.
    /// </summary>
    public class SfdcConfigItem : BaseCrmConfigItem
    {
        /// <summary>
        /// These strings are the stored field names and also Validate's exception messages, so
        /// renaming one stops existing files from loading that field.
        /// </summary>
        private const String ClientIdKey = "ClientId";
        private const String ClientSecretKey = "ClientSecret";
        private const String RedirectUrlKey = "RedirectUrl";
        private const String LoginUrlKey = "LoginUrl";

        public String ClientId { get; private set; }
        public String ClientSecret { get; private set; }
        public String RedirectUrl { get; private set; }
        public String LoginUrl { get; private set; }

        /// <summary>
        /// CrmIntegrationConfigItem stores this value's name and switches on it when loading to
        /// pick this class.
        /// </summary>
        public override CrmAdapterType CrmType
        {
            get { return CrmAdapterType.Sfdc; }
        }

        /// <summary>
        /// Validate is not called here, so the empty item is only a shell for Deserialize to fill.
        /// </summary>
        public SfdcConfigItem()
        {
            ClientId = ClientSecret = RedirectUrl = LoginUrl = String.Empty; 
        }

        /// <summary>
        /// A null or empty argument throws from Validate; for example, a null secret gives the
        /// message "ClientSecret".
        /// </summary>
        public SfdcConfigItem(String id, String secret, String redirectUrl, String loginUrl)
        {
            ClientId = id;
            ClientSecret = secret;
            RedirectUrl = redirectUrl;
            LoginUrl = loginUrl;

            Validate();
        }

        /// <summary>
        /// Checks run in field order; the exception message is the key of the first empty field.
        /// </summary>
        public override void Validate()
        {
            if (String.IsNullOrEmpty(ClientId))
            {
                throw new ArgumentException(ClientIdKey);
            }
            if (String.IsNullOrEmpty(ClientSecret))
            {
                throw new ArgumentException(ClientSecretKey);
            }
            if (String.IsNullOrEmpty(RedirectUrl))
            {
                throw new ArgumentException(RedirectUrlKey);
            }
            if (String.IsNullOrEmpty(LoginUrl))
            {
                throw new ArgumentException(LoginUrlKey);
            } 
        }

        public override void Serialize(SerializationInfo info)
        {
            info.AddValue(ClientIdKey, ClientId);
            info.AddValue(ClientSecretKey, ClientSecret);
            info.AddValue(RedirectUrlKey, RedirectUrl);
            info.AddValue(LoginUrlKey, LoginUrl);
        }

        public override void Deserialize(SerializationInfo info)
        {
            // GetString throws SerializationException if a key is absent, so a stored item missing
            // any field fails to load.
            ClientId = info.GetString(ClientIdKey);
            ClientSecret = info.GetString(ClientSecretKey);
            RedirectUrl = info.GetString(RedirectUrlKey);
            LoginUrl = info.GetString(LoginUrlKey);
            // A key that is present but holds an empty string still fails here.
            Validate();
        }

        /// <summary>
        /// The output includes ClientSecret in plain text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(base.ToString() + ",");
            // These labels, Key and Secret, differ from the stored key names.
            sb.Append("Key='" + ClientId + "',");
            sb.Append("Secret='" + ClientSecret + "',");
            sb.Append("RedirectUrl='" + RedirectUrl + "',");
            sb.Append("LoginUrl='" + LoginUrl + "'");

            return sb.ToString();
        }
    }
}
