/*
 * Opens the user's application data folder in Explorer, or its AppName subfolder when that switch
 * is given, creating the folder if it is missing.
 */
using System;
using System.Diagnostics;
using System.IO;

using VALTETIA.CommandLine;
using VALTETIA.Common;

namespace VALTETIA.LogViewer
{
    class Program
    {
        static void Main(string[] args)
        {
            string directory = SystemUtilities.UserApplicationDataDirectory;

            LogViewerCommands commands = new LogViewerCommands();
            CommandLineParser parser = new CommandLineParser(Environment.CommandLine, commands);

            // If parsing fails or AppName is empty, the base data directory is opened.
            if ((parser.Parse() == true) &&
                (string.IsNullOrEmpty(commands.AppName) == false))
            {
                directory = Path.Combine(directory, commands.AppName);
            }

            // The folder is created first so that Explorer is given a path that exists.
            if (Directory.Exists(directory) == false)
            {
                Directory.CreateDirectory(directory);
            }

            // If Explorer cannot be started, the exception is discarded and the program exits
            // without a message.
            try
            {
                Process.Start("explorer.exe", directory);
            }
            catch (Exception)
            {
            }
        }
    }

    class LogViewerCommands
    {
        [CommandLineSwitchAttribute("AppName", "The application name to use to display the logs directory")]
        public string AppName { get; set; }
    }
}
