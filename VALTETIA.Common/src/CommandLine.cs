using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VALTETIA.CommandLine
{
    /// <summary>
    /// Marks a public string or bool property as the switch /name[:value].
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CommandLineSwitchAttribute : Attribute
    {
        public CommandLineSwitchAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
    }

    /// <summary>
    /// Fills the target's [CommandLineSwitch] properties from a raw command line whose first
    /// token is the program path. A bare switch sets a bool to true; /name:value or
    /// /name:"a value" sets a string. Unknown switches are ignored; a bool switch
    /// whose value is neither true nor false fails the parse.
    /// </summary>
    public class CommandLineParser
    {
        private readonly string commandLine;
        private readonly object target;

        public CommandLineParser(string commandLine, object target)
        {
            this.commandLine = commandLine ?? string.Empty;
            this.target = target;
        }

        public bool Parse()
        {
            // Arguments are split at white space outside quotes, and the quotes are dropped, so
            // /AppName:"Office Add-in" and "/AppName:Office Add-in" read alike.
            MatchCollection arguments = Regex.Matches(commandLine, @"(?:""[^""]*""?|[^\s""])+");
            for (int i = 1; i < arguments.Count; i++)
            {
                Match match = Regex.Match(arguments[i].Value.Replace("\"", string.Empty), @"^[/-](?<name>[^:=]+)(?:[:=](?<value>.*))?$");
                foreach (PropertyInfo property in target.GetType().GetProperties())
                {
                    CommandLineSwitchAttribute attribute = (CommandLineSwitchAttribute)Attribute.GetCustomAttribute(property, typeof(CommandLineSwitchAttribute));
                    if (match.Success && attribute != null && string.Equals(attribute.Name, match.Groups["name"].Value, StringComparison.OrdinalIgnoreCase))
                    {
                        if (property.PropertyType == typeof(bool))
                        {
                            bool value = true;
                            if (match.Groups["value"].Success && !bool.TryParse(match.Groups["value"].Value, out value))
                            {
                                return false;
                            }
                            property.SetValue(target, value, null);
                        }
                        else
                        {
                            property.SetValue(target, match.Groups["value"].Value, null);
                        }
                    }
                }
            }
            return true;
        }
    }
}
