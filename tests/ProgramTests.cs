/*
 * Tests the Program line handler against a live window and a cat child, and the appw.exe launcher
 * end to end through mono and node. The Program tests put the child and form into Program's
 * private statics, feed lines to Program.Read, then check the controls or what cat echoes back of
 * Program's writes to its input. Each test object gets a fresh child and form; Dispose closes
 * both.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using KawixCoreWindow;
using Xunit;

public class ProgramTests : IDisposable
{
    readonly Process child;
    readonly MainForm form = new MainForm();

    public ProgramTests()
    {
        child = Process.Start(new ProcessStartInfo("cat") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        Set("process", child);
        Set("form", form);
        // Both flags start false, so the user-close path is the default in each test.
        Program.canClose = Program.ignoreonClose = false;
    }

    public void Dispose()
    {
        if (!form.IsDisposed)
        {
            // Keeps MainForm_FormClosed from calling Program.OnProcessExit during teardown.
            Program.ignoreonClose = true;
            form.Invoke(new MethodInvoker(form.Close));
        }
        // Closing cat's input lets it exit, so no child outlives the test.
        ChildGot();
    }

    static void Set(string field, object value)
    {
        // Reflection is needed because Program keeps these fields private and static.
        typeof(Program).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    static bool Until(Func<bool> done)
    {
        // Polls up to 100 times at 100 ms, about 10 seconds, and then checks once more for the
        // result.
        for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(100);
        return done();
    }

    void ShowForm()
    {
        Program.Read("#@form");
        Assert.True(Until(() => form.Visible && form.IsHandleCreated));
    }

    string ChildGot()
    {
        // cat ends only at end of input, so ReadToEnd returns once input is closed; an IOException
        // here is ignored so Dispose can call this again.
        try { child.StandardInput.Close(); } catch (IOException) { }
        return child.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void FormShowsTheWindow()
    {
        ShowForm();
    }

    [Fact]
    public void LogLinesStandInOrder()
    {
        ShowForm();
        Program.Read("#@log|first");
        Program.Read("#@log|second");
        // Each log line is expected to end in CRLF, in the order it arrived.
        Assert.Equal("first\r\nsecond\r\n", form.textBox1.Text);
    }

    [Fact]
    public void ProgressSetsTheBar()
    {
        ShowForm();
        Program.Read("#@progress|40");
        Assert.Equal(40, form.progressBar1.Value);
    }

    [Fact]
    public void OtherLinesChangeNothing()
    {
        ShowForm();
        Program.Read("log|plain");
        // A progress value that is not a number is expected to leave the bar at 0.
        Program.Read("#@progress|x");
        Assert.Equal(0, form.progressBar1.Value);
        Assert.Equal("", form.textBox1.Text);
    }

    [Fact]
    public void CanCloseClosesWithoutPrompt()
    {
        ShowForm();
        Program.Read("#@secureclose|Close the window?|Program");
        Program.Read("#@canclose");
        // BeginInvoke leaves this thread free to poll while the window closes.
        form.BeginInvoke(new MethodInvoker(form.Close));
        Assert.True(Until(() => form.IsDisposed));
    }

    [Fact]
    public void FormCloseWritesNothingToTheChild()
    {
        ShowForm();
        Program.Read("#@form.close");
        Assert.True(Until(() => form.IsDisposed));
        Assert.Equal("", ChildGot());
    }

    [Fact]
    public void UserCloseWritesClosingToTheChild()
    {
        ShowForm();
        form.Invoke(new MethodInvoker(form.Close));
        // A user close is expected to write "#@closing" and a newline to the child.
        Assert.Equal("#@closing\n", ChildGot());
    }
}

public class LauncherTests
{
    // Runs a copy of appw.exe through mono, with app.exe beside it a link to node, and returns its
    // stderr, where stubs/app.js logs what it sends and gets.
    static string Launch(string lines)
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appw.exe"), Path.Combine(dir, "appw.exe"));
        Process.Start(new ProcessStartInfo("sh", "-c \"ln -s \\\"$(command -v node)\\\" app.exe\"") { UseShellExecute = false, WorkingDirectory = dir }).WaitForExit();
        ProcessStartInfo info = new ProcessStartInfo("mono", "appw.exe \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "app.js") + "\" " + lines);
        info.UseShellExecute = false;
        info.WorkingDirectory = dir;
        info.RedirectStandardError = true;
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        Process launcher = Process.Start(info);
        // Reading stderr begins before the wait, so a full pipe cannot stall the launcher.
        var err = launcher.StandardError.ReadToEndAsync();
        bool ended = launcher.WaitForExit(20000);
        if (!ended) launcher.Kill();
        Assert.True(ended);
        Assert.True(err.Wait(5000));
        Directory.Delete(dir, true);
        return err.Result;
    }

    [Fact]
    public void LauncherPassesArgumentsAndClosesTheChild()
    {
        // In the quoted argument, \" yields a quote and \\" yields one backslash and ends the
        // quote, so the child should get: #@log|say "hi" c:\dir\
        string err = Launch(@"""#@form"" ""#@log|say \""hi\"" c:\dir\\"" ""#@form.close""");
        Assert.Contains(@"sent: #@log|say ""hi"" c:\dir\" + "\n", err);
        Assert.Contains("got: #@closing", err);
    }

    [Fact]
    public void DetachLeavesTheChildUnclosed()
    {
        string err = Launch(@"""#@form"" ""#@detach""");
        Assert.Contains("sent: #@detach", err);
        Assert.DoesNotContain("#@closing", err);
    }
}
