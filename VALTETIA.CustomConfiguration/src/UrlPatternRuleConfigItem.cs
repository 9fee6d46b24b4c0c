/*
 * URL rule with a pattern: a URL regular expression in the base plus a rule expression. Both must
 * be non-empty and are passed to ValidateRegExp. The URL expression is checked first on
 * construction and last in Deserialize.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

using VALTETIA.Common;

namespace VALTETIA.CustomConfiguration
{
    public class UrlPatternRuleConfigItem : UrlRuleConfigItem, IPatternMatchingRule
    {
        private const String RULE_REGEX = "RuleRegExp";

        public String Rule { get; private set; }

        public UrlPatternRuleConfigItem(String urlRegExp, IPatternMatchingRule rule)
            : base(urlRegExp)
        {
            Rule = rule.Rule;

            Validate();
        }

        /// <summary>
        /// The base parameterless constructor sets UrlRule to empty, so the item stays invalid
        /// until Deserialize.
        /// </summary>
        public UrlPatternRuleConfigItem()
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
        /// Writes UrlRegExp, then RuleRegExp.
        /// </summary>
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
        /// Example: UrlRule='u',Rule='r'.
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
