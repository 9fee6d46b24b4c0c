/*
 * Abstract base for adapter-specific CRM settings. Each subclass names its CrmAdapterType and
 * reads, writes and checks its own fields. CrmIntegrationConfigItem stores those fields beside the
 * adapter name.
 */
using System.Text;

using Galdevia.VALTETIA.CrmIntegration.Types;


namespace VALTETIA.CustomConfiguration
{
    public abstract class BaseCrmConfigItem : ISerializedConfigurationItem
    {
        public abstract CrmAdapterType CrmType { get; }

        public abstract void Validate();
        public abstract void Serialize(System.Runtime.Serialization.SerializationInfo info);
        public abstract void Deserialize(System.Runtime.Serialization.SerializationInfo info);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CrmAdapterType='" + CrmType + "'");

            return sb.ToString();
        }
    }
}
