using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using VALTETIA.UserControls;
using Xunit;

public class UserControlsTests : IDisposable
{
    // A copy of sleep under a name no other process has, so only the test's own process matches.
    private readonly string program = Path.Combine(Path.GetTempPath(), "vtproc13");
    private readonly List<string> names = new List<string> { "vtproc13" };
    private Process running;
    private string listed;
    private Form shown;

    public UserControlsTests()
    {
        File.Copy("/bin/sleep", program, true);
    }

    public void Dispose()
    {
        if (running != null && !running.HasExited) running.Kill();
        File.Delete(program);
    }

    // Presses a button of the open dialog through the form itself (with no button, closes it as
    // its close box does), from a timer that ticks inside ShowDialog's modal loop; beforeClick runs first.
    private void PressWhenShown(string button, Action beforeClick)
    {
        Timer timer = new Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is RunningProcessForm && form.Visible)
                {
                    timer.Stop();
                    shown = form;
                    listed = form.Controls.Find("tbProcesses", true)[0].Text;
                    beforeClick();
                    if (button == null) form.Close();
                    else ((Button)form.Controls.Find(button, true)[0]).PerformClick();
                    return;
                }
            }
        };
        timer.Start();
    }

    [Fact]
    public void NoProcessRunningReturnsFalseWithoutWindow()
    {
        // A window would block here, as no one presses its buttons.
        Assert.False(RunningProcessForm.ProcessesRunning(names));
    }

    [Fact]
    public void CancelWhileRunningReturnsTrue()
    {
        running = Process.Start(program, "60");
        PressWhenShown("btCancel", () => { });
        Assert.True(RunningProcessForm.ProcessesRunning(names));
        Assert.Contains("vtproc13.exe", listed);
    }

    [Fact]
    public void CloseBoxWhileRunningReturnsTrueAndEndsTheDialog()
    {
        running = Process.Start(program, "60");
        PressWhenShown(null, () => { });
        Assert.True(RunningProcessForm.ProcessesRunning(names));
        Assert.Contains("vtproc13.exe", listed);
        Assert.True(shown.IsDisposed);
        var checkTimer = (System.Timers.Timer)typeof(RunningProcessForm).GetField("mProcessCheckTimer",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(shown);
        Assert.False(checkTimer.Enabled);
    }

    [Fact]
    public void RetryAfterProgramEndedReturnsFalse()
    {
        running = Process.Start(program, "60");
        PressWhenShown("btRetry", () => { running.Kill(); running.WaitForExit(); });
        Assert.False(RunningProcessForm.ProcessesRunning(names));
        Assert.Contains("vtproc13.exe", listed);
    }
}
