using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace RenviLix;

/// <summary>
/// Main window: a read-only console of the app's events.
/// </summary>
public class MainForm : Form
{
    internal readonly TextBox txtConsole = new TextBox
    {
        Multiline = true,
        ReadOnly = true,
        ScrollBars = ScrollBars.Vertical,
        Dock = DockStyle.Fill,
        Font = new Font(FontFamily.GenericMonospace, 9)
    };
    readonly System.Windows.Forms.Timer consoleTimer = new System.Windows.Forms.Timer { Interval = 500 };

    public MainForm()
    {
        Text = "RenviLix";
        ClientSize = new Size(800, 450);
        Controls.Add(txtConsole);
        // Text that the log writers queue while the signal server is not started.
        consoleTimer.Tick += (sender, e) =>
        {
            string queued = Interlocked.Exchange(ref Program.ConsoleScreen, "");
            if (queued != "") txtConsole.AppendText(queued);
        };
        Load += (sender, e) =>
        {
            AlbetraGlobFunctions.TrackThis("RenviLix started " + DateTime.Now, false);
            consoleTimer.Start();
        };
    }

    /// <summary>
    /// Appends a line; safe to call from any thread.
    /// </summary>
    public void WriteToConsole(string text)
    {
        if (InvokeRequired)
            Invoke(new Action<string>(WriteToConsole), text);
        else
            txtConsole.AppendText(text + Environment.NewLine);
    }
}
