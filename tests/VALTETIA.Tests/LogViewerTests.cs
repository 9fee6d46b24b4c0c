/*
 * Runs the log viewer's entry point with a shell script named explorer.exe placed first on PATH,
 * so the folder the viewer asks to open can be read back from a file. It also checks that
 * CommandLineParser fills properties marked with CommandLineSwitch. The PATH change affects the
 * whole process and is undone in finally.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using VALTETIA.CommandLine;
using VALTETIA.Common;
using Xunit;

namespace VALTETIA.Tests
{
    public class LogViewerTests
    {
        /// <summary>
        /// Properties the parser fills by switch name; the bool property takes a bare flag with no
        /// value.
        /// </summary>
        public class Switches
        {
            [CommandLineSwitch("AppName", "name")]
            public string AppName { get; set; }

            [CommandLineSwitch("NoLocalisation", "flag")]
            public bool NoLocalisation { get; set; }
        }

        [Fact]
        public void MainCreatesTheLogFolderAndOpensItInExplorer()
        {
            string bin = Path.Combine(Path.GetTempPath(), "explorer-" + Guid.NewGuid());
            Directory.CreateDirectory(bin);
            string record = Path.Combine(bin, "opened.txt");
            // The script writes its arguments to opened.txt, chmod makes it executable, and the
            // colon-separated PATH puts its folder before all the others.
            File.WriteAllText(Path.Combine(bin, "explorer.exe"), "#!/bin/sh\necho \"$*\" > '" + record + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "explorer.exe")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                Type program = Assembly.Load("VALTETIA.LogViewer").GetType("VALTETIA.LogViewer.Program");
                // Main is private and static, so it is reached through reflection and given an
                // empty argument array.
                program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });
                // Waits up to 50 passes of 100 ms for the script to run, then 100 ms more, because
                // the shell creates the file before echo has written into it.
                for (int i = 0; i < 50 && !File.Exists(record); i++) Thread.Sleep(100);
                Thread.Sleep(100);
                Assert.Equal(SystemUtilities.UserApplicationDataDirectory, File.ReadAllText(record).Trim());
                Assert.True(Directory.Exists(SystemUtilities.UserApplicationDataDirectory));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(bin, true);
            }
        }

        /// <summary>
        /// Cases: a quoted program path with a quoted value, a switch quoted as a whole, no
        /// switches (defaults kept), and an unknown switch that is skipped without failing the
        /// parse.
        /// </summary>
        [Theory]
        [InlineData("\"C:\\Program Files\\x.exe\" /AppName:\"Office Add-in\"", "Office Add-in", false)]
        [InlineData("x.exe \"/AppName:Office Add-in\" /NoLocalisation", "Office Add-in", true)]
        [InlineData("x.exe", null, false)]
        [InlineData("x.exe /Unknown:1 /NoLocalisation", null, true)]
        public void ParserFillsTheMarkedProperties(string commandLine, string appName, bool noLocalisation)
        {
            Switches switches = new Switches();
            Assert.True(new CommandLineParser(commandLine, switches).Parse());
            Assert.Equal(appName, switches.AppName);
            Assert.Equal(noLocalisation, switches.NoLocalisation);
        }

        [Fact]
        public void ABoolSwitchWithAnotherValueFailsTheParse()
        {
            // A value the bool property cannot take fails the whole parse, unlike an unknown
            // switch, which is skipped.
            Assert.False(new CommandLineParser("x.exe /NoLocalisation:maybe", new Switches()).Parse());
        }
    }
}
