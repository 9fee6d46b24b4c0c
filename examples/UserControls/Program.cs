using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using VALTETIA.UserControls;

// Plays an installer asking for a program to be closed, then opens the about box.
// Usage: mono UserControlsExample.exe [seconds the started program runs, default 20]
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        // A copy of sleep under its own name stands for the program to close.
        string program = Path.Combine(Path.GetTempPath(), "vtdemo");
        File.Copy("/bin/sleep", program, true);
        List<string> names = new List<string> { "vtdemo" };

        Console.WriteLine("not started: ProcessesRunning = " + RunningProcessForm.ProcessesRunning(names));
        Process.Start(program, args.Length > 0 ? args[0] : "20");
        // Cancel while it runs gives True; Retry after it ended (or waiting) gives False.
        Console.WriteLine("started: ProcessesRunning = " + RunningProcessForm.ProcessesRunning(names));

        new AboutBox("Example").Display();
    }
}
