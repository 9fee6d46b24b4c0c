namespace VALTETIA.Common
{
    /// <summary>
    /// []{CustomCustomRules/IRangeMatchingRule}
    /// 
    /// Interface providing a way for returning the range to use in a range based matching
    /// rule.
    /// 
    /// RangeFrom and RangeTo should be in international format but do not have to start with 
    /// the + prefix.
    /// </summary>
    public interface IRangeMatchingRule : IMatchingRule
    {
        /// <summary>
        /// []{CustomCustomRules/IRangeMatchingRule}
        /// 
        /// Return a string containing the lower limit for number within the range.
        /// </summary>
        string RangeFrom { get; }

        /// <summary>
        /// []{CustomCustomRules/IRangeMatchingRule}
        /// 
        /// Return a string containing the upper limit for the number within the range.
        /// </summary>
        string RangeTo { get; }
    }
}
