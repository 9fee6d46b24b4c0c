using System;
using System.IO;
using System.Reflection;

namespace VALTETIA.HelpLauncher
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The help lies in the Help folder beside the program.
            Launcher.Run(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        }
    }
}
