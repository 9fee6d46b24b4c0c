namespace VALTETIA.Common
{
    /// <summary>
    /// Common base of the pattern and range matching rules.
    /// </summary>
    public interface IMatchingRule
    {
    }
}
