/*
 * Wraps one adapter-specific BaseCrmConfigItem and stores it flat in the same SerializationInfo as
 * the adapter name. On load, the name decides which concrete item to create before that item reads
 * its own keys.
 */
using System;
using System.Text;
using System.Resources;
using System.Runtime.Serialization;

using Galdevia.VALTETIA.CrmIntegration.Types;
using VALTETIA.Common;



namespace VALTETIA.CustomConfiguration
{
    public class CrmIntegrationConfigItem : ISerializedConfigurationItem
    {
        private const String CrmAdapterTypeKey = "CrmAdapterType";

        public CrmAdapterType CrmAdapter { get; private set; }

        public BaseCrmConfigItem CrmConfigItem { get; private set; }

        public CrmIntegrationConfigItem()
        {
        }

        /// <summary>
        /// item must not be null, because its CrmType is read before Validate's null check.
        /// </summary>
        public CrmIntegrationConfigItem(BaseCrmConfigItem item)
        {
            CrmAdapter = item.CrmType;
            CrmConfigItem = item;

            Validate();
        }

        private void Validate()
        {
            if (CrmConfigItem == null)
            {
                throw new ArgumentNullException("CrmConfigItem");
            }

            CrmConfigItem.Validate();
        }

        #region ISerializedConfigurationItem Members

        /// <summary>
        /// The adapter is written by enum name, and the nested item's keys share this
        /// SerializationInfo, so they must not repeat "CrmAdapterType". CrmConfigItem must be set
        /// first, and the parameterless constructor does not set it.
        /// </summary>
        public void Serialize(SerializationInfo info)
        {
            info.AddValue(CrmAdapterTypeKey, CrmAdapter.ToString());

            CrmConfigItem.Serialize(info);
        }

        public void Deserialize(SerializationInfo info)
        {
            // Enum.Parse throws ArgumentException for a stored name the enum does not define.
            CrmAdapter = (CrmAdapterType)Enum.Parse(typeof(CrmAdapterType),
                                                    info.GetString(CrmAdapterTypeKey));

            switch (CrmAdapter)
            {
                case CrmAdapterType.Dynamics4_0:
                    CrmConfigItem = new Dynamics4ConfigItem();
                    break;
                case CrmAdapterType.Sfdc:
                    CrmConfigItem = new SfdcConfigItem();
                    break;
                case CrmAdapterType.CUSTOMTYPE:
                    CrmConfigItem = new CustomConfigItem();
                    break;

                // Every adapter the enum defines is rebuilt on load; any other value throws here.
                default:
                    throw new ArgumentException("unexpected CRM type");
            }

            CrmConfigItem.Deserialize(info);

            // Checks the rebuilt item again through CrmConfigItem.Validate.
            Validate();
        }

        #endregion
    }
}
