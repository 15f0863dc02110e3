using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RenviLix.Tests;

/// <summary>
/// Starts the program once, as Main does, and waits for its first console line: AlbetraGlobFunctions
/// looks up the main window only when it is first touched, so every test runs after this.
/// </summary>
public class AppFixture : IDisposable
{
    public readonly MainForm Form;
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "renvilix-tests-" + Guid.NewGuid()) + "/";

    public AppFixture()
    {
        var ui = new Thread(Program.Main) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(WaitFor(() => Application.OpenForms.OfType<MainForm>().Any(form => form.IsHandleCreated)));
        Form = Application.OpenForms.OfType<MainForm>().Single();
        Assert.True(WaitFor(() => ConsoleText() != ""));
        // Not in this constructor's own body: Mono runs AlbetraGlobFunctions' field initializers
        // as soon as it compiles a method that uses the class, which would be before the window.
        Form.Invoke(new Action(() => AlbetraGlobFunctions.RootDirectoryforData = DataDir));
    }

    public string ConsoleText() => (string)Form.Invoke(new Func<string>(() => Form.txtConsole.Text));

    /// <summary>
    /// Polls for up to ten seconds; a condition that throws counts as not yet met.
    /// </summary>
    public static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100; i++)
        {
            try { if (condition()) return true; }
            catch (Exception) { }
            Thread.Sleep(100);
        }
        return false;
    }

    public void Dispose()
    {
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }
}

[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<AppFixture> { }
