/*
 * URL rule with a range: the base URL regular expression plus From and To strings. Both must be
 * non-empty, with From not after To in string order. The constructor checks the URL expression
 * first. Deserialize reads and checks the range before the base reads the expression.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

using VALTETIA.Common;

namespace VALTETIA.CustomConfiguration
{
    public class UrlRangeRuleConfigItem : UrlRuleConfigItem, IRangeMatchingRule
    {
        private const String RANGE_FROM = "RangeFrom";
        private const String RANGE_TO = "RangeTo";

        public String RangeFrom { get; private set; }
        public String RangeTo { get; private set; }

        public UrlRangeRuleConfigItem(String urlRegExp, IRangeMatchingRule rule)
            : base(urlRegExp)
        {
            RangeFrom = rule.RangeFrom;
            RangeTo = rule.RangeTo;

            Validate();
        }

        /// <summary>
        /// The empty range and empty UrlRule fail validation, so the item is usable only after
        /// Deserialize fills it.
        /// </summary>
        public UrlRangeRuleConfigItem()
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

            // Compared as text: From='a', To='b' passes, equal values pass, and From='9', To='10'
            // throws.
            if (RangeFrom.CompareTo(RangeTo) > 0)
            {
                throw new ArgumentException("Range To must be greaterthan Range From.");
            }
        }

        /// <summary>
        /// Writes UrlRegExp, then RangeFrom and RangeTo. AddValue would reject a repeated name.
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

        /// <summary>
        /// Example: UrlRule='u',RangeFrom='a',RangeTo='b'.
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
