/*
 * Checks the started program through the shared fixture: the window title, the first console line,
 * the running signal server, the hardware report, and where a failed log write is routed. A signal
 * client is used while the server is running; with an unstarted server, the console queue takes it
 * instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Xunit;

namespace RenviLix.Tests;

[Collection("App")]
public class AppTests
{
    readonly AppFixture app;
    public AppTests(AppFixture app) { this.app = app; }

    [Fact]
    public void Start_OpensTheConsoleWindowAndStartsTheSignalServer()
    {
        Assert.Equal("RenviLix", app.Form.Text);
        Assert.StartsWith("RenviLix started", app.ConsoleText());
        Assert.True(Program.SignalSer.IsStarted);

        AlbetraGlobFunctions.TrackThis("shown in the console", false);
        Assert.Contains("shown in the console" + Environment.NewLine, app.ConsoleText());
    }

    [Fact]
    [Obsolete]
    public void CheckAllHardware_ReportsThisMachinesMemoryAndCpus()
    {
        string report = AlbetraGlobFunctions.CheckAllHardware();

        string memTotal = File.ReadLines("/proc/meminfo").First(line => line.StartsWith("MemTotal:"));
        // A line such as "MemTotal:   16318536 kB" splits into "MemTotal:", "16318536" and "kB".
        // Item 1 is the kB count, and times 1024 gives the byte value the report is expected to
        // hold.
        ulong kB = ulong.Parse(memTotal.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        Assert.Contains("\"TotalPhysical\":\"" + kB * 1024 + "\"", report);
        // Every value in the report is quoted as a string. The pattern needs a non-empty caption
        // on the first CPU and a core count whose first digit is 1 to 9.
        Assert.Matches("\"CpuList\":\\[\\{\"Caption\":\"[^\"]+\".*\"NumberOfCores\":\"[1-9]", report);
    }

    [Fact]
    public void FailedLogWrite_GoesToSignalClients_ElseQueuesForTheConsole()
    {
        // A NUL in the file-name prefix makes the write itself fail, inside the writer's try.
        using (var client = new TcpClient("localhost", Program.SignalServerPort))
        {
            // The server accepts in the background, so write until the client is reached.
            Assert.True(AppFixture.WaitFor(() =>
            {
                AlbetraGlobFunctions.EventsLogTofile("lost", "Failing", "\0");
                // Available turns positive once the error line has reached this client.
                return client.Available > 0;
            }));
            Assert.StartsWith("EventsLogTofile Error : ", new StreamReader(client.GetStream()).ReadLine());
        }

        // A new server that has never been started reports IsStarted false, so the writer queues
        // the error in Program.ConsoleScreen. The form's 500 ms timer moves it into the console,
        // which WaitFor polls for. The finally block puts the running server back for the other
        // tests.
        var started = Program.SignalSer;
        Program.SignalSer = new SignalServer(Program.SignalServerPort);
        try
        {
            AlbetraGlobFunctions.EventsLogTofile("lost", "Failing", "\0");
            Assert.True(AppFixture.WaitFor(() => app.ConsoleText().Contains("EventsLogTofile Error : ")));
        }
        finally { Program.SignalSer = started; }
    }
}
