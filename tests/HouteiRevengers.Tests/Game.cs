using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Drives Play as a player does: a fresh process in a temporary folder holding its own copy of Assets,
// typed commands in, the printed screens out.
public sealed class Game
{
    public static readonly string Repo = FindRepo();

    // Every test's folders, removed when the tests end.
    public static readonly string Temp = Path.Combine(Path.GetTempPath(), "houtei-tests-" + Environment.ProcessId);
    public readonly string Folder = NewFolder();

    static Game() => AppDomain.CurrentDomain.ProcessExit += (_, _) => Directory.Delete(Temp, true);

    public static string NewFolder() => Directory.CreateDirectory(Path.Combine(Temp, Guid.NewGuid().ToString("N"))).FullName;
    public string[] Screens { get; private set; }
    public string Errors { get; private set; }
    // The machine's locale that Play runs under.
    public string Locale = "C.UTF-8";
    public string Last => Screens[^1];

    public Game()
    {
        foreach (string file in Directory.GetFiles(Path.Combine(Repo, "Assets"), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(Folder, Path.GetRelativePath(Repo, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
    }

    public string Savedata(string name) => Path.Combine(Folder, "Assets", "Savedata", name);

    // Puts a save of the tests' own data (Data/NAME.txt) in slot N.
    public Game Slot(int n, string name)
    {
        File.Copy(Path.Combine(Repo, "tests", "HouteiRevengers.Tests", "Data", name + ".txt"), Savedata("Savedata" + n + ".txt"), true);
        return this;
    }

    public static string[] Then(string[] first, params string[] then) => first.Concat(then).ToArray();

    // The route's commands up to (not including) the N-th appearance of a command.
    public static string[] Until(string command, int n = 1)
    {
        int at = Enumerable.Range(0, StoryTests.ToCourt.Length).Where(i => StoryTests.ToCourt[i] == command).Skip(n - 1).First();
        return StoryTests.ToCourt.Take(at).ToArray();
    }

    // The commands that load slot N from the title.
    public static string[] Load(int n) => new[] { "press つづきから", "press セーブデータ" + n, "press LOAD_DecisionButton", "wait 1" };

    // Plays the commands from a fresh start; standard error must hold no exception.
    public Game Play(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Play.dll"))
        {
            WorkingDirectory = Folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            Environment = { ["LC_ALL"] = Locale },
        };
        using Process process = Process.Start(start);
        var errors = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Errors = errors.Result;
        Screens = output.Split("=== screen ", StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(0, process.ExitCode);
        Assert.DoesNotContain("Exception", Errors);
        return this;
    }

    public string Screen(int index) => Screens[index < 0 ? Screens.Length + index : index];

    static string FindRepo()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "Assets")) || !Directory.Exists(Path.Combine(dir, "Play"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
