namespace VALTETIA.Common
{
    /// <summary>
    /// []{CustomCustomRules/IPatternMatchingRule}
    /// 
    /// Interface providing a way of returning the value needed for a .Net regular expression
    /// such that it can be used in a pattern based matching rule.
    /// </summary>
    public interface IPatternMatchingRule: IMatchingRule
    {
        /// <summary>
        /// Return the regular expression to use in the rule.
        /// </summary>
        string Rule { get; }
    }
}
