/*
 * Loads a resource file or stream written by ConfigurationWriter into a table of containers keyed
 * by short type name, then returns typed items to callers. Each resource value is a
 * ConfigurationItemContainer holding SerializedConfigurationItem<T> wrappers. Their deserializing
 * constructors rebuild the items while the resource is read. The file constructor reads under the
 * shared configuration-file mutex, so it does not overlap a save made under the same lock. The URL
 * and smart-tag rule bases defined here choose a range or pattern subclass from the rule's
 * interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

using VALTETIA.Common;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// ArrayList that ConfigurationWriter fills with wrappers of one item type. Its key is both the
    /// resource name on write and the reader's table key.
    /// </summary>
    [Serializable]
    class ConfigurationItemContainer : ArrayList
    {
        private Type itemType;

        /// <summary>
        /// Type.Name has no namespace, so a type named X in any namespace maps to the key "X".
        /// </summary>
        internal String ContainerKey
        {
            get { return itemType.Name; }
        }

        internal ConfigurationItemContainer(Type t) : base()
        {
            itemType = t;
        }
    }

    /// <summary>
    /// Base for URL rules: stores the URL regular expression under UrlRegExp. Subclasses add a
    /// range or pattern rule and write their own keys into the same SerializationInfo.
    /// </summary>
    public class UrlRuleConfigItem : ISerializedConfigurationItem
    {
        private const String URL_REGEX = "UrlRegExp";

        public String UrlRule { get; private set; }

        protected UrlRuleConfigItem(String urlRegExp)
        {
            UrlRule = urlRegExp;

            Validate();
        }

        /// <summary>
        /// Range is tested first, so a rule implementing both interfaces becomes a
        /// UrlRangeRuleConfigItem. A rule implementing neither, or a null rule, gives null.
        /// </summary>
        public static UrlRuleConfigItem CreateConfigItem(String urlRegExp, IMatchingRule rule)
        {
            UrlRuleConfigItem urlRule = null;
            if (rule is IRangeMatchingRule)
            {
                urlRule = new UrlRangeRuleConfigItem(urlRegExp, rule as IRangeMatchingRule);
            }
            else if (rule is IPatternMatchingRule)
            {
                urlRule = new UrlPatternRuleConfigItem(urlRegExp, rule as IPatternMatchingRule);
            }

            return urlRule;
        }

        /// <summary>
        /// Emptiness is checked first, so ValidateRegExp never receives null or an empty string.
        /// </summary>
        private void Validate()
        {
            if (String.IsNullOrEmpty(UrlRule))
            {
                throw new ArgumentException("Empty Url Reg Exp is not valid.");
            }

            VALTETIA.Extensions.ExtensionUtilities.ValidateRegExp(UrlRule);
        }

        protected UrlRuleConfigItem()
        {
            UrlRule = String.Empty;
        }

        public virtual void Serialize(SerializationInfo info)
        {
            info.AddValue(URL_REGEX, UrlRule);
        }

        /// <summary>
        /// Subclasses call this after reading and checking their own keys, so a bad subclass value
        /// is reported before a bad URL expression.
        /// </summary>
        public virtual void Deserialize(SerializationInfo info)
        {
            UrlRule = (String)info.GetValue(URL_REGEX, typeof(String));

            Validate();
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("UrlRule='" + UrlRule + "'");

            return sb.ToString();
        }
    }

    /// <summary>
    /// Base for smart-tag rules. It writes and reads no keys itself, so a smart-tag item stores
    /// only its subclass's fields.
    /// </summary>
    public class SmartTagRuleConfigItem : ISerializedConfigurationItem
    {
        protected SmartTagRuleConfigItem()
        {
        }

        /// <summary>
        /// Same choice as the URL factory: range before pattern, and null when neither interface
        /// matches.
        /// </summary>
        public static SmartTagRuleConfigItem CreateConfigItem(IMatchingRule rule)
        {
            SmartTagRuleConfigItem item = null;
            if (rule is IRangeMatchingRule)
            {
                item = new SmartTagRangeRuleConfigItem(rule as IRangeMatchingRule);
            }
            else if (rule is IPatternMatchingRule)
            {
                item = new SmartTagPatternRuleConfigItem(rule as IPatternMatchingRule);
            }

            return item;
        }

        public virtual void Serialize(SerializationInfo info)
        {
        }

        public virtual void Deserialize(SerializationInfo info)
        {
        }
    }

    public class SmartTagRangeRuleConfigItem : SmartTagRuleConfigItem, IRangeMatchingRule
    {
        private const String RANGE_FROM = "RangeFrom";
        private const String RANGE_TO = "RangeTo";

        public String RangeFrom { get; private set; }
        public String RangeTo { get; private set; }

        public SmartTagRangeRuleConfigItem(IRangeMatchingRule rule)
        {
            RangeFrom = rule.RangeFrom;
            RangeTo = rule.RangeTo;

            Validate();
        }

        public SmartTagRangeRuleConfigItem()
        {
            RangeFrom = String.Empty;
            RangeTo = String.Empty;
        }

        private void Validate()
        {
            if (String.IsNullOrEmpty(RangeFrom))
            {
                throw new ArgumentException("Empty Range From is not valid.");
            }

            if (String.IsNullOrEmpty(RangeTo))
            {
                throw new ArgumentException("Empty Range To is not valid.");
            }

            // The bounds are compared as strings, not numbers. From='9', To='10' is rejected
            // because '9' sorts after '1'. Equal bounds pass.
            if (RangeFrom.CompareTo(RangeTo) > 0)
            {
                throw new ArgumentException("Range To must be greaterthan Range From.");
            }
        }

        /// <summary>
        /// base.Serialize writes nothing for smart-tag items, so only RangeFrom and RangeTo are
        /// stored.
        /// </summary>
        public override void Serialize(SerializationInfo info)
        {
            base.Serialize(info);
            info.AddValue(RANGE_FROM, RangeFrom);
            info.AddValue(RANGE_TO, RangeTo);
        }

        public override void Deserialize(SerializationInfo info)
        {
            RangeFrom = (String)info.GetValue(RANGE_FROM, typeof(String));
            RangeTo = (String)info.GetValue(RANGE_TO, typeof(String));
            Validate();
            base.Deserialize(info);
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("RangeFrom='" + RangeFrom + "',");
            sb.Append("RangeTo='" + RangeTo + "'");

            return sb.ToString();
        }
    }

    public class ConfigurationReader
    {
        private Hashtable configuration;

        public ConfigurationReader(String filename)
        {
            configuration = new Hashtable();

            // Holding the mutex keeps this read from seeing a file that
            // ConfigurationWriter.CreateResource is rewriting under the same lock.
            ConfigurationLock.PerformLockedAction(ConfigurationLock.ConfigFileUpdateLock, delegate()
            {
                LoadResource(new ResourceReader(filename));
            });
        }

        public ConfigurationReader(MemoryStream memory)
        {
            configuration = new Hashtable();

            // Rewinds first, because a stream just filled by
            // ConfigurationWriter.CreateResource(MemoryStream) is positioned after its data.
            memory.Seek(0, SeekOrigin.Begin);
            LoadResource(new ResourceReader(memory));
        }

        private void LoadResource(ResourceReader resource)
        {
            try
            {
                IDictionaryEnumerator iterator = resource.GetEnumerator();

                // Reading each value deserializes its container and every wrapped item in it. The
                // table key comes from the container, not from the resource name.
                while (iterator.MoveNext())
                {
                    ConfigurationItemContainer container = iterator.Value as ConfigurationItemContainer;
                    configuration[container.ContainerKey] = container;
                }
            }
            finally
            {
                // Closed even if the loop throws, so the file is not left open.
                resource.Close();
            }
        }

        /// <summary>
        /// Returns null rather than throwing when no container was loaded for the type.
        /// </summary>
        private ConfigurationItemContainer this[Type t]
        {
            get
            {
                ConfigurationItemContainer ret = null;

                if (configuration.ContainsKey(t.Name))
                {
                    ret = configuration[t.Name] as ConfigurationItemContainer;
                }

                return ret;
            }
        }

        /// <summary>
        /// Returns an empty list when the type has no container. Otherwise it returns the items in
        /// the order they were added to the writer.
        /// </summary>
        public List<TConfigurationItem> GetItemList<TConfigurationItem>()
            where TConfigurationItem : class, ISerializedConfigurationItem, new()
        {
            List<TConfigurationItem> list = new List<TConfigurationItem>();

            ConfigurationItemContainer container = this[typeof(TConfigurationItem)];
            if (container != null)
            {
                foreach (SerializedConfigurationItem<TConfigurationItem> member in container)
                {
                    list.Add(member.Item);
                }
            }
            return list;
        }

        public TConfigurationItem GetItem<TConfigurationItem>()
            where TConfigurationItem : class, ISerializedConfigurationItem, new()
        {
            TConfigurationItem item = default(TConfigurationItem);

            ConfigurationItemContainer container = this[typeof(TConfigurationItem)];
            // An item is returned only when the container has exactly one entry. Zero or several
            // entries give null, as does a missing container.
            if (container != null &&
                container.Count == 1 && container[0] is SerializedConfigurationItem<TConfigurationItem>)
            {
                item = ((SerializedConfigurationItem<TConfigurationItem>)container[0]).Item;
            }

            return item;
        }

        /// <summary>
        /// Lists every item of every container, one per line, as the wrapper's "TypeFullName
        /// {fields}" text. Container order follows the Hashtable and is not fixed.
        /// </summary>
        public override string ToString()
        {
            String itemInfo = String.Empty;
            foreach (String key in configuration.Keys)
            {
                ConfigurationItemContainer container = configuration[key] as ConfigurationItemContainer;
                foreach (ConfigurationItem item in container)
                {
                    itemInfo += item + Environment.NewLine;
                }
            }

            return itemInfo;
        }
    }
}
