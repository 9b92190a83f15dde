/*
 * Tests the setup wizard's parts without its WPF front end: the Ini parser and writer, and the
 * virtual file system that switches between an in-memory store and the real disk. It also covers
 * the Task factory that turns an INI key and a pipe-separated value into a task, and each task
 * kind run against a per-test temp folder. The constructor gives each test a fresh folder. Dispose
 * remounts the system file system and deletes that folder, so a test that mounts the memory store
 * cannot leak it into the next one.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using nTasks;
using Xunit;

// VFS mounts and environment variables are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WPFreeTests : IDisposable
{
    /// <summary>
    /// Unique per test instance. xUnit creates a new instance for each test, so the folders of
    /// different tests never overlap.
    /// </summary>
    readonly string tmp = Path.Combine(Path.GetTempPath(), "wpfree-" + Guid.NewGuid().ToString("N"));

    public WPFreeTests() { Directory.CreateDirectory(tmp); }

    /// <summary>
    /// Remounts SystemFS so that the next test sees the real disk even if this one left the memory
    /// store mounted.
    /// </summary>
    public void Dispose() { System.VFS.SystemFS.Mount(); Directory.Delete(tmp, true); }

    /// <summary>
    /// Joins parts under the temp folder, for example P("d", "sub") gives tmp/d/sub.
    /// </summary>
    string P(params string[] parts) => Path.Combine(new[] { tmp }.Concat(parts).ToArray());

    /// <summary>
    /// Builds a task from one INI key/value pair and runs it to completion before returning, so
    /// callers can read State and Message right away. An unknown key gives a null task here.
    /// </summary>
    static Task Run(string key, string val)
    {
        var task = Task.FromKVP(key, val);
        task.Execute();
        return task;
    }

    [Fact]
    public void IniReadsSectionsRepeatsAndSaves()
    {
        // Lines before any section become top-level properties, and lines starting with ';' are
        // comments. Values are trimmed, and a repeated key joins its values with a newline. A
        // section opened again later adds to the first one instead of creating a second.
        var ini = new Ini(new[] { "root=1", "; comment", "[.]", "AppName = Foo ", "[Action:setup]", "Wait=1", "Wait=2", "[.]", "AppVer=3" });
        Assert.Equal("1", ini.GetPropOrEmpty("root"));
        Assert.Equal("Foo", ini.SecOrEmpty(".").GetPropOrEmpty("AppName"));
        Assert.Equal("3", ini.SecOrEmpty(".").GetPropOrEmpty("AppVer"));
        Assert.Equal("1\n2", ini.SecOrEmpty("Action:setup").Props["Wait"]);
        // A missing section returns the shared Ini.Empty instance rather than null, so lookups can
        // be chained.
        Assert.Same(Ini.Empty, ini.SecOrEmpty("none"));

        // Saving and reloading keeps section order, property order, top-level properties and
        // repeated values.
        ini.Save(P("a.ini"));
        var back = new Ini(P("a.ini"));
        // The reopened "." section appears once, in the place where it first appeared.
        Assert.Equal(new[] { ".", "Action:setup" }, back.SecsOrder);
        Assert.Equal(new[] { "AppName", "AppVer" }, back.SecOrEmpty(".").PropsOrder);
        Assert.Equal("1", back.GetPropOrEmpty("root"));
        Assert.Equal("1\n2", back.SecOrEmpty("Action:setup").Props["Wait"]);
    }

    [Fact]
    public void VfsReadsMemoryThenSystem()
    {
        File.WriteAllText(P("disk.ini"), "[.]\nAppName=Disk");
        var mem = new System.VFS.MemoryFS();
        // A directory entry is a key ending in '/' with an empty body.
        mem.Entries["setup/"] = new byte[0];
        mem.Entries["setup/wpfree.ini"] = Encoding.UTF8.GetBytes("[.]\nAppName=Memory");
        mem.Mount();
        // Lookups ignore case and accept backslashes: Setup\WPFree.ini finds setup/wpfree.ini.
        Assert.True(System.VFS.Directory.Exists(@"Setup"));
        Assert.Equal("Memory", new Ini(@"Setup\WPFree.ini").SecOrEmpty(".").GetPropOrEmpty("AppName"));
        // While the memory store is mounted the real disk is hidden, even for a file that exists.
        Assert.False(System.VFS.File.Exists(P("disk.ini")));

        System.VFS.SystemFS.Mount();
        // After switching back, the memory entries are no longer visible.
        Assert.False(System.VFS.File.Exists(@"Setup\WPFree.ini"));
        Assert.Equal("Disk", new Ini(P("disk.ini")).SecOrEmpty(".").GetPropOrEmpty("AppName"));
    }

    // The shipped WPFree.ini's actions, run as Model.SetTaskFromAction and DoStart do (AppStop needs WPF).
    void RunAction(Ini ini, string action)
    {
        // Each property of an Action section is one task, run in the order written.
        var sec = ini.SecOrEmpty("Action:" + action);
        Assert.NotEmpty(sec.PropsOrder);
        foreach (var key in sec.PropsOrder.Where(k => k != "AppStop"))
        {
            var task = Run(key, sec.Props[key]);
            // The key and the task's message go into the failure text, so a broken step names
            // itself.
            Assert.True(task.State == TaskState.Done, key + ": " + task.Message);
        }
    }

    [Fact]
    public void ShippedIniInstallsRepairsRemovesAndLaysOut()
    {
        // The ini is read from the test output folder.
        var ini = new Ini(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WPFree.ini"));
        Directory.CreateDirectory(P("setup", "app"));
        File.WriteAllText(P("setup", "app", "DalviRia.exe"), "v1");
        File.WriteAllText(P("setup", "WPFree.exe"), "wizard");
        // The results appear under these folders, showing that the actions take their paths from
        // these variables.
        Environment.SetEnvironmentVariable("AppSetupFolder", P("setup"));
        Environment.SetEnvironmentVariable("AppFolder", P("inst"));
        Environment.SetEnvironmentVariable("Desktop", P("desk"));
        Environment.SetEnvironmentVariable("AppName", "Context Platform");
        Directory.CreateDirectory(P("desk"));

        RunAction(ini, "setup");
        Assert.Equal("v1", File.ReadAllText(P("inst", "DalviRia.exe")));
        // The desktop shortcut is an internet shortcut whose URL is the install folder as a file
        // URL.
        Assert.Contains("URL=file:///" + P("inst"), File.ReadAllText(P("desk", "Context Platform.url")));

        // Changing the source between setup and repair shows that repair copies again over
        // existing files.
        File.WriteAllText(P("setup", "app", "DalviRia.exe"), "v2");
        RunAction(ini, "repair");
        Assert.Equal("v2", File.ReadAllText(P("inst", "DalviRia.exe")));

        RunAction(ini, "uninstall");
        Assert.False(Directory.Exists(P("inst")));
        Assert.False(File.Exists(P("desk", "Context Platform.url")));

        // layout copies the whole setup folder, wizard and app, into a desktop folder named after
        // AppName with " Setup" added.
        RunAction(ini, "layout");
        Assert.True(File.Exists(P("desk", "Context Platform Setup", "WPFree.exe")));
        Assert.True(File.Exists(P("desk", "Context Platform Setup", "app", "DalviRia.exe")));
    }

    [Fact]
    public void FromKvpNamesTitlesAndRejects()
    {
        // The key is Name or Name:Title, and the value splits on '|' into Args.
        var task = Task.FromKVP("Delete:Old logs", "a|*.log");
        Assert.IsType<DeleteTask>(task);
        Assert.Equal("Old logs", task.Title);
        Assert.Equal(new[] { "a", "*.log" }, task.Args);
        // An unknown task name and an empty key both yield null instead of a task.
        Assert.Null(Task.FromKVP("Format", "c:"));
        Assert.Null(Task.FromKVP("", "x"));
    }

    [Fact]
    public void DeleteWithPatternRemovesOnlyMatchingTopFiles()
    {
        // The pattern applies to top-level files only: sub/c.log must survive.
        Directory.CreateDirectory(P("d", "sub"));
        File.WriteAllText(P("d", "a.log"), ""); File.WriteAllText(P("d", "b.txt"), ""); File.WriteAllText(P("d", "sub", "c.log"), "");
        Assert.Equal(TaskState.Done, Run("Delete", P("d") + "|*.log").State);
        Assert.False(File.Exists(P("d", "a.log")));
        Assert.True(File.Exists(P("d", "b.txt")) && File.Exists(P("d", "sub", "c.log")));
    }

    [Fact]
    public void DownloadFetchesFromLocalServerAndChecksSize()
    {
        var body = Encoding.ASCII.GetBytes("payload of the package");
        // Binding to port 0 lets the OS pick a free port, which is then released for HttpListener
        // to use.
        var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
        var port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        int hits = 0;
        // Serves the same body to every request and counts the hits. GetContext throws once
        // http.Stop runs, which ends the loop.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var ctx = http.GetContext();
                    Interlocked.Increment(ref hits);
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        try
        {
            var url = "http://127.0.0.1:" + port + "/pkg.zip";
            var file = P("dl", "pkg.zip");
            // Download takes the target file, the expected size and the URL. The missing dl folder
            // gets created.
            var task = Run("Download", file + "|" + body.Length + "|" + url);
            Assert.True(task.State == TaskState.Done, task.Message);
            Assert.Equal(body, File.ReadAllBytes(file));

            var before = hits;
            Assert.Equal(TaskState.Done, Run("Download", file + "|" + body.Length + "|" + url).State);
            Assert.Equal(before, hits); // local file already has the size: not fetched again

            // An expected size of 5 differs from the 22-byte body the server reports, so the task
            // ends in Error.
            task = Run("Download", P("dl", "other.zip") + "|5|" + url);
            Assert.Equal(TaskState.Error, task.State);
            Assert.Equal("Server file size mismatch", task.Message);
        }
        finally { http.Stop(); }
    }

    [Fact]
    public void ExecuteRunsProgramExpandsArgsAndFailsOnExitCode()
    {
        // Task arguments expand %VAR% environment references before the program starts.
        Environment.SetEnvironmentVariable("WPFreeOut", P("out.txt"));
        // Each '|' piece becomes one argument, so the shell receives -c and the command as
        // separate arguments.
        Assert.Equal(TaskState.Done, Run("Execute", "/bin/sh|-c|echo ran > %WPFreeOut%").State);
        Assert.Equal("ran", File.ReadAllText(P("out.txt")).Trim());

        var task = Run("Execute", "/bin/sh|-c|exit 5");
        Assert.Equal(TaskState.Error, task.State);
        // A nonzero exit code makes the task an Error whose message carries the code.
        Assert.Equal("Unknown (ExitCode=5)", task.Message);
        // A program that cannot start is also an Error.
        Assert.Equal(TaskState.Error, Run("Execute", P("missing-program")).State);
    }

    [Fact]
    public void ExtractWritesEveryMatchingEntryAndGuardsTarget()
    {
        using (var zip = ZipFile.Open(P("pkg.zip"), ZipArchiveMode.Create))
        {
            foreach (var name in new[] { "app/a.txt", "app/sub/b.txt", "doc/c.txt" })
                using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(name);
        }
        // Extract takes the archive, an entry prefix and the target. Prefix App/ matches the app/
        // entries regardless of case, entries keep their full path under out, and doc/ is skipped.
        var task = Run("Extract", P("pkg.zip") + "|App/|" + P("out"));
        Assert.True(task.State == TaskState.Done, task.Message);
        Assert.Equal("app/a.txt", File.ReadAllText(P("out", "app", "a.txt")));
        Assert.Equal("app/sub/b.txt", File.ReadAllText(P("out", "app", "sub", "b.txt")));
        Assert.False(Directory.Exists(P("out", "doc")));

        // An entry whose name climbs out of the target with ../ must make the task fail and must
        // not write outside out.
        using (var zip = ZipFile.Open(P("evil.zip"), ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("../evil.txt").Open())) w.Write("x");
        // An empty prefix selects every entry.
        Assert.Equal(TaskState.Error, Run("Extract", P("evil.zip") + "||" + P("out")).State);
        Assert.False(File.Exists(P("evil.txt")));
    }

    [Fact]
    public void TextReplaceAndWait()
    {
        File.WriteAllText(P("app.config"), "<add key=\"url\" value=\"URL\"/>");
        Environment.SetEnvironmentVariable("WPFreeUrl", "http://localhost/svc");
        // TextReplace takes the file, the search text and the replacement, with %VAR% expanded in
        // the replacement.
        Assert.Equal(TaskState.Done, Run("TextReplace", P("app.config") + "|URL|%WPFreeUrl%").State);
        Assert.Equal("<add key=\"url\" value=\"http://localhost/svc\"/>", File.ReadAllText(P("app.config")));

        var started = DateTime.UtcNow;
        // Wait takes milliseconds. The check allows 50 ms of timer slack below 300.
        var wait = Run("Wait", "300");
        Assert.True(DateTime.UtcNow - started >= TimeSpan.FromMilliseconds(250));
        Assert.Equal(TaskState.Done, wait.State);
        // Progress ends at 100 when the wait completes.
        Assert.Equal(100, wait.Progress);
    }

    /// <summary>
    /// Each task kind checks its argument count first and reports how many it needs, and Execute
    /// needs at least one. An empty value counts as no arguments.
    /// </summary>
    [Theory]
    [InlineData("CreateDirectory", "", "Require 1 args")]
    [InlineData("CopyFiles", "a|b", "Require 3 args")]
    [InlineData("Download", "a|1", "Require 3 args")]
    [InlineData("Execute", "", "Require 1+ args")]
    [InlineData("Extract", "a", "Require 3 args")]
    [InlineData("Shortcut", "a|b|c|d|e", "Require 6 args")]
    [InlineData("TextReplace", "a|b", "Require 3 args")]
    [InlineData("SqlScript", "a", "Require 2 args")]
    public void TooFewArgsEndInError(string name, string val, string message)
    {
        var task = Run(name, val);
        Assert.Equal(TaskState.Error, task.State);
        Assert.Equal(message, task.Message);
    }
}
