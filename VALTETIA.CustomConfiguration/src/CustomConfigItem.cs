using System.Runtime.Serialization;
using Galdevia.VALTETIA.CrmIntegration.Types;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// CRM item for CUSTOMTYPE; it has no fields. CrmIntegrationConfigItem writes it and rebuilds
    /// it on reload.
    /// </summary>
    public class CustomConfigItem : BaseCrmConfigItem
    {
        public override CrmAdapterType CrmType
        {
            get { return CrmAdapterType.CUSTOMTYPE; }
        }

        public override void Validate()
        {
            // intentionally empty, nothing to validate
        }

        public override void Serialize(SerializationInfo info)
        {
            // intentionally empty, nothing to serialize
        }

        public override void Deserialize(SerializationInfo info)
        {
            // intentionally empty, nothing to serialize
        }
    }
}
