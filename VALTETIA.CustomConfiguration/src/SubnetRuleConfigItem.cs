/*
 * Base subnet rule: holds a subnet and a mask as strings, each required non-empty and passed to
 * ValidateIPAddress, and writes them under Subnet and Mask. CreateConfigItem turns a subnet, mask
 * and matching rule into a range or pattern subclass. Those subclasses add their own keys to the
 * same SerializationInfo. On load, they read and check those keys before calling this class's
 * Deserialize.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

using VALTETIA.Common;

namespace VALTETIA.CustomConfiguration
{
    public class SubnetRuleConfigItem : ISerializedConfigurationItem
    {
        private const String IP_SUBNET = "Subnet";
        private const String IP_MASK = "Mask";

        public String Subnet { get; private set; }
        public String Mask { get; private set; }

        /// <summary>
        /// Range wins when the rule implements both interfaces. A rule with neither interface, or a
        /// null rule, returns null without checking subnet or mask.
        /// </summary>
        public static SubnetRuleConfigItem CreateConfigItem(String subnet, string mask, IMatchingRule rule)
        {
            SubnetRuleConfigItem netRule = null;
            if (rule is IRangeMatchingRule)
            {
                netRule = new SubnetRangeRuleConfigItem(subnet, mask, (IRangeMatchingRule) rule);
            }
            else if (rule is IPatternMatchingRule)
            {
                netRule = new SubnetPatternRuleConfigItem(subnet, mask, (IPatternMatchingRule) rule);
            }

            return netRule;
        }

        protected SubnetRuleConfigItem(String subnet, String mask)
        {
            Subnet = subnet;
            Mask = mask;

            Validate();
        }

        /// <summary>
        /// Leaves Subnet and Mask null, and Validate does not run until Deserialize.
        /// </summary>
        protected SubnetRuleConfigItem()
        {
        }

        /// <summary>
        /// Each value is tested for emptiness before ValidateIPAddress, so that call never gets
        /// null or an empty string. The subnet is fully checked before the mask.
        /// </summary>
        private void Validate()
        {
            if (String.IsNullOrEmpty(Subnet))
            {
                throw new ArgumentException("SubnetRuleConfigItem:Empty subnet is not valid.");
            }

            VALTETIA.Extensions.ExtensionUtilities.ValidateIPAddress(Subnet);

            if (String.IsNullOrEmpty(Mask))
            {
                throw new ArgumentException("SubnetRuleConfigItem:Empty mask is not valid.");
            }

            VALTETIA.Extensions.ExtensionUtilities.ValidateIPAddress(Mask);
        }

        /// <summary>
        /// Subclasses call this first and then add their own keys, which must differ from Subnet
        /// and Mask.
        /// </summary>
        public virtual void Serialize(SerializationInfo info)
        {
            info.AddValue(IP_SUBNET, Subnet);
            info.AddValue(IP_MASK, Mask);
        }

        public virtual void Deserialize(SerializationInfo info)
        {
            Subnet = (String)info.GetValue(IP_SUBNET, typeof(String));
            Mask = (String)info.GetValue(IP_MASK, typeof(String));

            Validate();
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Subnet='" + Subnet + "',");
            sb.Append("Mask='" + Mask + "'");

            return sb.ToString();
        }
    }
    public class SubnetRangeRuleConfigItem : SubnetRuleConfigItem, IRangeMatchingRule
    {
        private const String RANGE_FROM = "RangeFrom";
        private const String RANGE_TO = "RangeTo";

        public String RangeFrom { get; private set; }
        public String RangeTo { get; private set; }

        /// <summary>
        /// The base constructor validates subnet and mask before the range fields are assigned, so
        /// a bad subnet fails first even when the range is also bad.
        /// </summary>
        public SubnetRangeRuleConfigItem(String subnet, String mask, IRangeMatchingRule rule)
            : base(subnet, mask)
        {
            RangeFrom = rule.RangeFrom;
            RangeTo = rule.RangeTo;

            Validate();
        }

        /// <summary>
        /// Leaves the range empty and, through the base, Subnet and Mask null, so the item is valid
        /// only after Deserialize.
        /// </summary>
        public SubnetRangeRuleConfigItem()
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

            // The bounds are compared as text. From='9', To='10' is rejected because '9' sorts
            // after '1'. From='100', To='20' passes, and equal bounds pass.
            if (RangeFrom.CompareTo(RangeTo) > 0)
            {
                throw new ArgumentException("Range To must be greaterthan Range From.");
            }
        }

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

        /// <summary>
        /// Example: Subnet='n',Mask='m',RangeFrom='a',RangeTo='b'.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(base.ToString() + ",");
            sb.Append("RangeFrom='" + RangeFrom + "',");
            sb.Append("RangeTo='" + RangeTo + "'");

            return sb.ToString();
        }
    }
}
