/*
 * Holds regex fragments meant to be joined into phone, email, custom and passcode patterns.
 */
namespace VALTETIA.Common
{
    public static class MatchingPatterns
    {
        /// <summary>
        /// Opens a group that TailPattern closes, so both must wrap a middle pattern.
        /// </summary>
        public const string HeadPattern = @"((?<head>^|[^\$\£\w])";
        public const string NumberMatchPattern = @"((?<country>\({0,1}\+[0-9]{1,3}\){0,1}){0,1}(?<seperator>\s{0,1}[/\.\-]{0,1}\s{0,1})(?<code>\([0-9]{0,6}\)){0,1}(?<body>\s{0,1}[/\.\-0-9\s\(\)]*[0-9]{1,15}))";
        public const string TailPattern = @"(?<tail>[^@\$\£\w]|$))";
        public const string EmailMatchPattern = @"((?<email>[a-zA-Z0-9_\-\.][-\w]*(?:\.[-\w]+)*@\w[-\w]*(?:\.[-\w]+){1,9}))";
        public const string CustomGroupName = "custom";
        /// <summary>
        /// The {0} slot takes the custom expression, captured under CustomGroupName.
        /// </summary>
        public const string CustomMatchPatternFormat = @"((?:\s*)(?:\b)(?<custom>{0})(?:\b))";
        /// <summary>
        /// Left open too; PasscodeTailPattern's final parenthesis closes it.
        /// </summary>
        public const string PasscodeHeadPattern = @"((?i)\b";
        public const string PasscodeTailPattern = @"([^\w0-9#\*]*)(?<passcode>[0-9#\*\s]+))";
    }
}
