/*
 * Stores one server URL string under the key ServerUrl. Validate performs no check, so any value,
 * including empty or null, is accepted and written.
 */
using System;
using System.Text;
using System.Resources;
using System.Runtime.Serialization;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// ToString is not overridden, so the reader's listing shows only the type name for this item.
    /// </summary>
    public sealed class ServerConfigItem : ISerializedConfigurationItem
    {
        private const String ServerUrlKey = "ServerUrl";

        public String ServerUrl { get; private set; }

        public ServerConfigItem()
        {
            ServerUrl = string.Empty;
        }

        public ServerConfigItem(string url)
        {
            ServerUrl = url;
            Validate();
        }

        private void Validate()
        {
        }

        #region ISerializedConfigurationItem Members

        public void Serialize(SerializationInfo info)
        {
            info.AddValue(ServerUrlKey, this.ServerUrl);
        }

        /// <summary>
        /// A stored item without the ServerUrl key throws SerializationException here.
        /// </summary>
        public void Deserialize(SerializationInfo info)
        {
            ServerUrl = info.GetString(ServerUrlKey);
            Validate();
        }

        #endregion
    }
} 
