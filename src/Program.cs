/*
 * Starts a hidden child executable named after this program, reads its standard output line by
 * line and treats lines that begin with "#@" as commands that show and drive a form. Output
 * arrives on a background thread, so commands touch the form through Invoke once its handle
 * exists. The child's exit ends this process, and on normal exit this process asks the child to
 * close and kills it after a second.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace KawixCoreWindow
{
    sealed class Program
    {

        /// <summary>
        /// Created in Main before the child starts, but its message loop only runs after a "form"
        /// command.
        /// </summary>
        static MainForm form;
        private static Process process;
        /// <summary>
        /// When true, the confirmation added by "secureclose" is skipped and the form closes at
        /// once.
        /// </summary>
        internal static bool canClose = false;
        internal static bool ignoreonClose = false;
        /// <summary>
        /// Set by "detach" so OnProcessExit neither signals nor kills the child.
        /// </summary>
        internal static bool dontClose = false;

        /// <summary>
        /// Runs the form's message loop on the calling thread; Read starts it on a new thread so
        /// the output reader is not blocked.
        /// </summary>
        public static void RunForm()
        {
            System.Windows.Forms.Application.Exit();
            System.Windows.Forms.Application.Run(form);
        }

        public static void Read(string line)
        {
            if (process.HasExited == false)
            {
                try
                {
                    if (line != null)
                    {
                        if (line.StartsWith("#@"))
                        {
                            line = line.Substring(2);
                            string[] parts = line.Split('|');
                            if (parts[0] == "form")
                            {
                                Thread thread = new Thread(new ThreadStart(RunForm));
                                thread.Start();
                                // Waits until the form thread has created the window's handle, so
                                // later commands can Invoke on the form.
                                while (form.IsHandleCreated == false)
                                {
                                    Thread.Sleep(10);
                                }
                            }
                            else if (parts[0] == "form.close")
                            {
                                ignoreonClose = true;
                                // Invoke is needed because Read runs on the output reader's
                                // thread, not the form's thread.
                                form.Invoke(new MethodInvoker(delegate () { form.Close(); }));
                            }
                            else if (parts[0] == "canclose")
                            {
                                canClose = true;
                            }
                            else if (parts[0] == "detach")
                            {
                                dontClose = true;
                                System.Windows.Forms.Application.Exit();
                                // Killing only this process leaves the child running.
                                Process.GetCurrentProcess().Kill();
                            }
                            else if (parts[0] == "secureclose")
                            {
                                // Each "secureclose" adds a handler; field 1 is the question text
                                // and field 2 the caption, and answering No cancels the close.
                                form.FormClosing += delegate (object sender, FormClosingEventArgs e)
                                {
                                    if (canClose == true) return;
                                    if (System.Windows.Forms.MessageBox.Show(parts[1], parts[2], System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                                    {
                                        e.Cancel = true;
                                    }
                                };
                            }
                            else if (parts[0] == "progress")
                            {
                                // Convert.ToInt32 throws on non-numeric text, and a value outside
                                // the bar's range throws inside Invoke; both end in the catch.
                                int val = Convert.ToInt32(parts[1]);
                                form.Invoke(new MethodInvoker(delegate () { form.progressBar1.Value = val; }));
                            }
                            else if (parts[0] == "log")
                            {
                                string t = parts[1];
                                form.Invoke(new MethodInvoker(delegate () { form.textBox1.AppendText(t + "\r\n"); }));
                            }
                        }
                    }
                }
                catch (Exception e)
                {

                }
            }
        }

        private static void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                Read(e.Data);
            }
        }

        /// <summary>
        /// Escapes per Windows command-line rules for a value Main wraps in quotes. Backslashes
        /// before a quote are doubled plus one, so a\"b becomes a\\\"b; trailing ones are doubled,
        /// so c:\d\ becomes c:\d\\ and does not escape the closing quote.
        /// </summary>
        private static string EscapeArgument(string arg)
        {
            System.Text.StringBuilder escaped = new System.Text.StringBuilder();
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    escaped.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    escaped.Append('\\', backslashes);
                }
                backslashes = 0;
                escaped.Append(c);
            }
            escaped.Append('\\', backslashes * 2);
            return escaped.ToString();
        }

        [STAThread]
        static void Main(string[] args)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string dir = fileInfo.Directory.FullName;
            string name = System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name);
            string run = dir + "\\" + name;
            // Drops the last character of the name, so C:\x\appw.exe launches C:\x\app.exe.
            run = run.Substring(0, run.Length - 1);
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            // Set only in the child's environment; this process is not affected.
            startInfo.EnvironmentVariables["ELECTRON_AS_NODE"] = "1";
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = false;
            // Standard input is redirected so OnProcessExit can send the "#@closing" line.
            startInfo.RedirectStandardInput = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.CreateNoWindow = true;
            startInfo.FileName = run + ".exe";
            startInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (var x = 0; x < args.Length; x++)
            {
                sb.Append("\"" + EscapeArgument(args[x]) + "\" ");
            }
            startInfo.Arguments = sb.ToString();
            startInfo.UseShellExecute = false;
            process = new Process();
            process.StartInfo = startInfo;
            process.EnableRaisingEvents = true;
            form = new MainForm();
            // Ties this process's lifetime to the child: when the child exits, this process ends
            // too.
            process.Exited += delegate (object sender, EventArgs g)
            {
                Process.GetCurrentProcess().Kill();
            };
            process.Start();
            // Registered after Start so OnProcessExit always finds a started process.
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            process.OutputDataReceived += new DataReceivedEventHandler(process_OutputDataReceived);
            process.BeginOutputReadLine();
            System.Windows.Forms.Application.EnableVisualStyles();
            // A message loop with no form keeps the process alive until a kill.
            System.Windows.Forms.Application.Run();
        }

        internal static void OnProcessExit(Object sender, EventArgs e)
        {
            if (dontClose == false)
            {
                if (process != null)
                {
                    if (process.HasExited == false)
                    {
                        process.StandardInput.WriteLine("#@closing");
                    }
                }
                Thread.Sleep(1000);
                if (process != null)
                {
                    if (process.HasExited == false)
                    {
                        process.Kill();
                    }
                }
            }
        }

    }
}
