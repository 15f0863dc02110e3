using System;
using System.Windows.Forms;

namespace RenviLix;

/// <summary>
/// Start of the app and the state that the helpers in AlbetraGlobFunctions share.
/// </summary>
static class Program
{
    public static bool WaitForUDPSetting = true;
    public static string udpSettingString = "";
    /// <summary>
    /// Log files older than this many days are deleted on each write.
    /// </summary>
    public static int ProjectCashLogDays = 30;
    public static int SignalServerPort = 5600;
    public static SignalServer SignalSer = new SignalServer(SignalServerPort);
    /// <summary>
    /// Text queued for the main window's console while the signal server is not started.
    /// </summary>
    public static string ConsoleScreen = "";
    public static int systemtotalerrors = 0;

    /// <summary>
    /// AlbetraGlobFunctions is first touched by the main window once it is open, so that it finds
    /// the window.
    /// </summary>
    [STAThread]
    public static void Main()
    {
        SignalSer.Start();
        Application.EnableVisualStyles();
        Application.Run(new MainForm());
    }
}
