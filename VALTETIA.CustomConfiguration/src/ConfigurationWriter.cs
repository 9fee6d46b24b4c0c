/*
 * Collects configuration items, wraps each in a SerializedConfigurationItem and groups them into
 * one ConfigurationItemContainer per item type. It then writes each container as a named resource
 * to a file or memory stream. Items can be added directly or copied from a ConfigurationReader, so
 * a new file can be built from parts of a loaded one.
 */
using System;
using System.Collections;
using System.Resources;
using System.IO;
using System.Windows.Forms;


namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// Non-generic base of SerializedConfigurationItem, so containers and
    /// ConfigurationReader.ToString can handle wrappers of any item type. The internal constructor
    /// keeps subclasses inside this assembly.
    /// </summary>
    public abstract class ConfigurationItem
    {
        private Type itemType;

        internal Type ItemType { get { return itemType; } }

        internal String Key
        {
            get { return itemType.Name; }
        }

        internal ConfigurationItem(Type configurationItemType)
        {
            itemType = configurationItemType;
        }
    }

    public class ConfigurationWriter
    {
        private Hashtable configuration;

        public ConfigurationWriter()
        {
            configuration = new Hashtable();
        }

        /// <summary>
        /// The key comes from TConfigurationItem as inferred at the call, not from the object's
        /// runtime type. Items with the same key go into one container in call order, duplicates
        /// included.
        /// </summary>
        public void AddItem<TConfigurationItem>(TConfigurationItem configurationItem)
            where TConfigurationItem : class, ISerializedConfigurationItem, new()
        {
            SerializedConfigurationItem<TConfigurationItem> item =
                new SerializedConfigurationItem<TConfigurationItem>(configurationItem);

            if (!configuration.ContainsKey(item.Key))
            {
                ConfigurationItemContainer container = new ConfigurationItemContainer(item.ItemType);
                configuration.Add(item.Key, container);
            }
            (configuration[item.Key] as ConfigurationItemContainer).Add(item);
        }

        public void AddList<TConfigurationItem>(ConfigurationReader reader)
            where TConfigurationItem : class, ISerializedConfigurationItem, new()
        {
            if (reader != null)
            {
                foreach (TConfigurationItem item in reader.GetItemList<TConfigurationItem>())
                {
                    AddItem<TConfigurationItem>(item);
                }
            }
        }

        /// <summary>
        /// Copies the item only when the reader holds exactly one of that type, because GetItem
        /// returns null otherwise.
        /// </summary>
        public void AddItem<TConfigurationItem>(ConfigurationReader reader)
            where TConfigurationItem : class, ISerializedConfigurationItem, new()
        {
            if (reader != null)
            {
                TConfigurationItem item = reader.GetItem<TConfigurationItem>();
                if (item != null)
                {
                    AddItem<TConfigurationItem>(item);
                }
            }
        }

        public void CreateResource(String filename)
        {
            // FileMode.Create replaces any existing file, and the mutex keeps readers from opening
            // it mid-write.
            ConfigurationLock.PerformLockedAction(ConfigurationLock.ConfigFileUpdateLock, delegate()
            {
                // The file is closed by its own using block, as the writer's Close would generate
                // again after a failed Generate and leave the file open.
                using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    ResourceWriter resource = new ResourceWriter(stream);

                    foreach (DictionaryEntry entry in configuration)
                    {
                        resource.AddResource(entry.Key as String, entry.Value);
                    }

                    resource.Generate();
                    resource.Close();
                }
            });

          
        }

        public void CreateResource(MemoryStream memory)
        {
            // No lock is taken here. After Generate, the stream is positioned past the written
            // data.
            ResourceWriter resource = new ResourceWriter(memory);

            foreach (DictionaryEntry entry in configuration)
            {
                resource.AddResource(entry.Key as String, entry.Value);
            }

            resource.Generate();
        }
    }
}
