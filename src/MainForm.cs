using System;
using System.Windows.Forms;

namespace KawixCoreWindow
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closed by the user, not by "#@form.close": the child is asked to end, then ended.
            if (Program.ignoreonClose == false)
            {
                Program.OnProcessExit(sender, e);
            }
        }
    }
}
