using System.Runtime.Serialization;
using Galdevia.VALTETIA.CrmIntegration.Types;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// CRM item for CUSTOMTYPE; it has no fields. CrmIntegrationConfigItem can write it, but it
    /// throws on reload because its switch does not list this type.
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
