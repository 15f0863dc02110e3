/*
 * Runs the file helpers against the fixture's temporary data folder. It covers hourly log files
 * and their pruning, per-second event files, the terminal log and its error count, and backing up
 * and restoring a project in a separate AppDomain. It also covers the XML settings file, XML
 * serialization and two string helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace RenviLix.Tests;

[Collection("App")]
public class FileJobTests
{
    readonly AppFixture app;
    public FileJobTests(AppFixture app) { this.app = app; }

    /// <summary>
    /// The format keeps the spaces around the dashes as literal text. The hour has no leading zero,
    /// so hour 9 ends the name with "-9.log", not "-09.log".
    /// </summary>
    static string Hourly(DateTime now) => now.ToString("yyyy - MM - dd ") + "-" + now.Hour + ".log";

    [Fact]
    public void HourlyLogs_AppendToTheHoursFile_AndPruneOldFiles()
    {
        AlbetraGlobFunctions.TrackThis("first", true);
        AlbetraGlobFunctions.TrackThis("second", true);
        // These hourly logs end each line with "\r\n" on every platform, unlike EventsToFile,
        // which the test further down expects to use Environment.NewLine.
        Assert.Equal("first\r\nsecond\r\n", File.ReadAllText(app.DataDir + "EventsLog/" + Hourly(DateTime.Now)));

        Directory.CreateDirectory(app.DataDir + "Modbus");
        string old = app.DataDir + "Modbus/old.log";
        File.WriteAllText(old, "");
        // Mono on Linux takes a file's creation time from its last write.
        File.SetLastWriteTime(old, DateTime.Now.AddDays(-Program.ProjectCashLogDays - 1));
        // The second argument names the folder under the data directory, and the third is a prefix
        // placed before the hourly file name.
        AlbetraGlobFunctions.EventsLogTofile("polled", "Modbus", "bus1-");
        Assert.Equal("polled\r\n", File.ReadAllText(app.DataDir + "Modbus/bus1-" + Hourly(DateTime.Now)));
        Assert.False(File.Exists(old));
    }

    [Fact]
    public void EventsToFile_AppendsWithinTheSameSecond()
    {
        // This busy-waits until the first half of a second. Both writes and the file name built
        // below then very likely fall in the same second, since the event file is named to the
        // second.
        while (DateTime.Now.Millisecond > 500) { }
        AlbetraGlobFunctions.EventsToFile("one", false);
        AlbetraGlobFunctions.EventsToFile("two", false);
        string file = app.DataDir + "EventsLog/" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".log";
        Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, File.ReadAllText(file));
    }

    [Fact]
    public void TerminalLogTofile_WritesATimestampedLine_AndCountsAnError()
    {
        int errors = Program.systemtotalerrors;
        AlbetraGlobFunctions.TerminalLogTofile("link down");
        Assert.Equal(errors + 1, Program.systemtotalerrors);

        DateTime now = DateTime.Now;
        // This name differs from Hourly: the month keeps two digits, but the day, like the hour,
        // is written without a leading zero.
        string line = File.ReadAllText(app.DataDir + "TerminalLog/" + now.ToString("yyyy - MM - ") + now.Day + "-" + now.Hour + ".log");
        Assert.EndsWith(" link down\r\n", line);
        // Everything before " link down" has to parse as a DateTime, which proves the line starts
        // with a timestamp.
        Assert.True(DateTime.TryParse(line.Substring(0, line.Length - " link down\r\n".Length), out _));
    }

    [Fact]
    public void BackupProject_ThenRestoreProject()
    {
        // BackupProject runs as the program is started: in its own folder, whose path ends with a
        // separator, as it does not in xunit's domain under Mono.
        string dir = AppContext.BaseDirectory.TrimEnd('/') + "/";
        // The return value of BackupProject is passed back through the domain's data, because the
        // callback runs inside the other domain.
        var program = AppDomain.CreateDomain("RenviLix", null, new AppDomainSetup { ApplicationBase = dir });
        string current = Environment.CurrentDirectory;
        // Uploads/, tmprestore/ and held.log are relative paths, so the current directory is
        // switched to the program folder and restored in the finally block.
        Environment.CurrentDirectory = dir;
        try
        {
            program.DoCallBack(() => AppDomain.CurrentDomain.SetData("name", AlbetraGlobFunctions.BackupProject()));
            string name = (string)program.GetData("name");
            using (var archive = ZipFile.OpenRead("Uploads/" + name))
                Assert.Contains(archive.Entries, entry => entry.FullName == "RenviLix.exe");

            // A successful restore returns "FileReady", extracts into tmprestore and removes the
            // zip from Uploads. A second restore of the same name then finds no zip and returns
            // "FileNotReady".
            Assert.Equal("FileReady", AlbetraGlobFunctions.RestoreProject(name));
            Assert.True(File.Exists("tmprestore/RenviLix.exe"));
            Assert.False(File.Exists("Uploads/" + name));
            Assert.Equal("FileNotReady", AlbetraGlobFunctions.RestoreProject(name));

            // A file that can't be copied fails the backup.
            using (File.Open("held.log", FileMode.Create, FileAccess.Write, FileShare.None))
                program.DoCallBack(() => AppDomain.CurrentDomain.SetData("name", AlbetraGlobFunctions.BackupProject()));
            File.Delete("held.log");
            Assert.Equal("FileNotReady", program.GetData("name"));
        }
        finally
        {
            Environment.CurrentDirectory = current;
            AppDomain.Unload(program);
        }
    }

    [Fact]
    public void XmlSettingsFile_CreateInsertUpdateReadDelete()
    {
        File.Delete(AlbetraGlobFunctions.XMLPath);
        AlbetraGlobFunctions.XMLCreate();
        AlbetraGlobFunctions.XMLInsert("Setting", "name", "port", "Value", "502");
        Assert.Equal("502", AlbetraGlobFunctions.XMLRead("Setting", "name", "port", "Value"));

        // XMLUpdate on the missing "host" node adds it, so the call works as an insert-or-update.
        AlbetraGlobFunctions.XMLUpdate("Setting", "name", "port", "", "Value", "503");
        AlbetraGlobFunctions.XMLUpdate("Setting", "name", "host", "", "Value", "plc1");
        Assert.Equal("503", AlbetraGlobFunctions.XMLRead("Setting", "name", "port", "Value"));
        Assert.Equal("plc1", AlbetraGlobFunctions.XMLRead("Setting", "name", "host", "Value"));
        // A node that does not exist reads as "". A node that exists but lacks the element reads
        // as null, as "mode" shows below.
        Assert.Equal("", AlbetraGlobFunctions.XMLRead("Setting", "name", "baud", "Value"));

        AlbetraGlobFunctions.XMLDelete("Setting", "name", "port");
        Assert.Equal("", AlbetraGlobFunctions.XMLRead("Setting", "name", "port", "Value"));
        Assert.Equal("plc1", AlbetraGlobFunctions.XMLRead("Setting", "name", "host", "Value"));

        // Each node pairs with its own element, when another node has a differently named one.
        AlbetraGlobFunctions.XMLInsert("Setting", "name", "mode", "Mode", "rtu");
        AlbetraGlobFunctions.XMLInsert("Setting", "name", "baud", "Value", "9600");
        Assert.Equal("9600", AlbetraGlobFunctions.XMLRead("Setting", "name", "baud", "Value"));
        Assert.Null(AlbetraGlobFunctions.XMLRead("Setting", "name", "mode", "Value"));
        // Updating "mode" adds the Value element to that node only; "baud" keeps 9600.
        AlbetraGlobFunctions.XMLUpdate("Setting", "name", "mode", "", "Value", "ascii");
        Assert.Equal("ascii", AlbetraGlobFunctions.XMLRead("Setting", "name", "mode", "Value"));
        Assert.Equal("9600", AlbetraGlobFunctions.XMLRead("Setting", "name", "baud", "Value"));
    }

    [Fact]
    public void Serialization_RoundTrips_AndAMissingFileGivesDefault()
    {
        string file = app.DataDir + "hosts.xml";
        Assert.True(AlbetraGlobFunctions.SerializationSave<List<string>>(file, new List<string> { "plc1", "plc2" }));
        Assert.Equal(new[] { "plc1", "plc2" }, AlbetraGlobFunctions.SerializationLoad<List<string>>(file));
        // A missing file gives the type's default, which is null for a list.
        Assert.Null(AlbetraGlobFunctions.SerializationLoad<List<string>>(app.DataDir + "missing.xml"));
    }

    [Fact]
    public void StringUtilities()
    {
        // In this case '-', the spaces and '!' are dropped, while '_', ':', braces and the comma
        // are kept.
        Assert.Equal("ab_c:{1,2}", "a-b _c:{1, 2}!".RemoveSpecialCharacters());
        // The expected value is the two UTF-16 little-endian bytes of "A", 0x41 then 0x00, written
        // in hex.
        Assert.Equal("4100", AlbetraGlobFunctions.StringToHexString("A"));
    }
}
