using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Runs the example, which does the game's part, in a folder of its own: one game event a line in,
/// what the screen shows out. The save files stay in the folder between runs, as in the game.
/// </summary>
class Session : IDisposable
{
    public readonly string dir = Directory.CreateTempSubdirectory("practice-mod-").FullName;

    public const string SAVE = "DEBUG-practice-mod-save.txt";

    public string Run(params string[] lines)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using Process process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(string.Join("\n", lines) + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.True(process.ExitCode == 0, error.Result);
        return output;
    }

    public string Read(string name) => File.ReadAllText(Path.Combine(dir, name));

    public void Write(string name, string text) => File.WriteAllText(Path.Combine(dir, name), text);

    public bool Exists(string name) => File.Exists(Path.Combine(dir, name));

    /// <summary>
    /// The save's PBS row of a stage and category, from the PB time on.
    /// </summary>
    public string Row(string mission, string category = "ANY")
    {
        string row = Read(SAVE).Split('\n').First(line => line.StartsWith(mission + "\t" + category + "\t"));
        return string.Join("\t", row.Split('\t').Skip(4));
    }

    /// <summary>
    /// One play of stage 1: the 75 cm split after the first roll, the goal of 100 cm after the second.
    /// </summary>
    public static string[] Stage1(int ticksTo75, int ticksTo100, string boost = "")
    {
        return new[]
        {
            "play GAMEINFO_MIS_01", $"roll {ticksTo75} 50", "roll 1 80", $"roll {ticksTo100} 90 {boost}", "roll 1 100", "goal", "overworld"
        };
    }

    public void Dispose() => Directory.Delete(dir, true);
}
