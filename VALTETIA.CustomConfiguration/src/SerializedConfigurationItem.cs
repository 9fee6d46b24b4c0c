/*
 * Adapts an ISerializedConfigurationItem to .NET serialization. GetObjectData lets the item write
 * its own fields. The (SerializationInfo, StreamingContext) constructor, which the serializer
 * calls on read, creates an empty TConfigurationItem and has it read those fields back.
 */
using System;
using System.Runtime.Serialization;

namespace VALTETIA.CustomConfiguration
{
    [Serializable]
    public class SerializedConfigurationItem<TConfigurationItem> : ConfigurationItem, ISerializable
        where TConfigurationItem : class, ISerializedConfigurationItem, new()
    {
        private TConfigurationItem item = default(TConfigurationItem);

        public TConfigurationItem Item
        {
            get { return item; }
        }

        /// <summary>
        /// The base records typeof(TConfigurationItem), which becomes the container key.
        /// </summary>
        public SerializedConfigurationItem(TConfigurationItem configurationItem) : base(typeof(TConfigurationItem))
        {
            item = configurationItem;
        }

        public SerializedConfigurationItem(SerializationInfo info, StreamingContext context)
            : base(typeof(TConfigurationItem))
        {
            // Uses the parameterless constructor that the new() constraint guarantees, then
            // Deserialize fills it from info.
            item = new TConfigurationItem();
            item.Deserialize(info);
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            item.Serialize(info);
        }

        /// <summary>
        /// A null item gives an empty string. Otherwise the result looks like
        /// VALTETIA.CustomConfiguration.Dynamics4ConfigItem {CrmAdapterType='Dynamics4_0',...}.
        /// </summary>
        public override string ToString()
        {
            if (item == null)
            {
                return String.Empty;
            }
            else
            {
                return item.GetType().FullName + " {" + item.ToString() + "}";
            }
        }
    }
}
