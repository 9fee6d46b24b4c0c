/*
 * Pattern-rule items for two families: a subnet rule that adds a regular expression to the base
 * subnet and mask, and a smart-tag rule that holds only the expression. Both require a non-empty
 * expression and pass it to ValidateRegExp. The constructor runs this check after the base checks.
 * Deserialize runs it before the base reads its keys.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

using VALTETIA.Common;

namespace VALTETIA.CustomConfiguration
{
    public class SubnetPatternRuleConfigItem : SubnetRuleConfigItem, IPatternMatchingRule
    {
        private const String RULE_REGEX = "RuleRegExp";

        public String Rule { get; private set; }

        public SubnetPatternRuleConfigItem(String subnet, String mask, IPatternMatchingRule rule)
            : base(subnet, mask)
        {
            Rule = rule.Rule;

            Validate();
        }	
            
        /// <summary>
        /// The base parameterless constructor leaves Subnet and Mask null until Deserialize.
        /// </summary>
        public SubnetPatternRuleConfigItem()
        {
            Rule = String.Empty;
        }

        private void Validate()
        {
            if (String.IsNullOrEmpty(Rule))
            {
                throw new ArgumentException("Empty Rule is not valid.");
            }

            VALTETIA.Extensions.ExtensionUtilities.ValidateRegExp(Rule);
        }
        /// <summary>
        /// The base keys Subnet and Mask are written first. RuleRegExp must not repeat them,
        /// because AddValue rejects duplicate names.
        /// </summary>
        public override void Serialize(SerializationInfo info)
        {
            base.Serialize(info);
            info.AddValue(RULE_REGEX, Rule);
        }

        /// <summary>
        /// This class's key is read and checked before the base's, so a bad expression is reported
        /// ahead of a bad subnet or mask.
        /// </summary>
        public override void Deserialize(SerializationInfo info)
        {
            Rule = (String)info.GetValue(RULE_REGEX, typeof(String));
            Validate();
            base.Deserialize(info);
        }

        /// <summary>
        /// Example: Subnet='n',Mask='m',Rule='r'.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(base.ToString() + ",");
            sb.Append("Rule='" + Rule + "'");

            return sb.ToString();
        }
    }
    /// <summary>
    /// The base contributes no keys, so only RuleRegExp is stored.
    /// </summary>
    public class SmartTagPatternRuleConfigItem : SmartTagRuleConfigItem, IPatternMatchingRule
    {
        private const String RULE_REGEX = "RuleRegExp";

        public String Rule { get; private set; }

        public SmartTagPatternRuleConfigItem(IPatternMatchingRule rule)
        {
            Rule = rule.Rule;

            Validate();
        }

        public SmartTagPatternRuleConfigItem()
        {
            Rule = String.Empty;
        }

        private void Validate()
        {
            if (String.IsNullOrEmpty(Rule))
            {
                throw new ArgumentException("Empty Rule is not valid.");
            }

            VALTETIA.Extensions.ExtensionUtilities.ValidateRegExp(Rule);
        }

        public override void Serialize(SerializationInfo info)
        {
            base.Serialize(info);
            info.AddValue(RULE_REGEX, Rule);
        }

        public override void Deserialize(SerializationInfo info)
        {
            Rule = (String)info.GetValue(RULE_REGEX, typeof(String));
            Validate();
            base.Deserialize(info);
        }

        /// <summary>
        /// The base has no ToString override, so the prefix is the runtime type name, as in
        /// VALTETIA.CustomConfiguration.SmartTagPatternRuleConfigItem,Rule='r'.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(base.ToString() + ",");
            sb.Append("Rule='" + Rule + "'");

            return sb.ToString();
        }
    }
}
