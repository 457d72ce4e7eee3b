using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Plays the built game (Sword.dll beside the tests) as a separate process: commands go to its
/// standard input, the screen comes back from its standard output. Each instance owns a fresh
/// temporary data folder, which later Start calls reuse, so a restart sees what was saved.
/// </summary>
public sealed class PlayerRun : IDisposable
{
    const string SYNC = "sync";
    static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(60);
    static readonly Regex SWORD = new Regex(@"^  sword (\S+) at \((\S+), (\S+)\) level (\d+) kills (\d+)$", RegexOptions.Multiline);

    readonly string mPlatform;
    readonly string mLang;
    readonly StringBuilder mErr = new StringBuilder();
    Process mProcess;

    public string DataPath { get; } = Directory.CreateTempSubdirectory("sword-").FullName;

    /// <summary>Everything the player logged (standard error) so far.</summary>
    public string Err
    {
        get { lock (mErr) return mErr.ToString(); }
    }

    public PlayerRun(string platform = "Android", string lang = "en_US.UTF-8")
    {
        mPlatform = platform;
        mLang = lang;
    }

    /// <summary>Starts the game, plays the script, quits and returns what the screen showed.</summary>
    public string Play(string script)
    {
        Start();
        string screen = Send(script);
        Stop();
        return screen;
    }

    public void Start()
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Sword.dll"))
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding = Encoding.UTF8,
        };
        info.Environment["UNITY_PLATFORM"] = mPlatform;
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
        info.Environment["LANG"] = mLang;
        mProcess = Process.Start(info);
        mProcess.ErrorDataReceived += (_, e) =>
        {
            lock (mErr) mErr.AppendLine(e.Data);
        };
        mProcess.BeginErrorReadLine();
    }

    /// <summary>Sends commands (one a line) and returns what they printed.</summary>
    public string Send(string script)
    {
        mProcess.StandardInput.Write(script + "\n" + SYNC + "\n");
        mProcess.StandardInput.Flush();
        var screen = new StringBuilder();
        while (true)
        {
            Task<string> read = mProcess.StandardOutput.ReadLineAsync();
            if (!read.Wait(TIMEOUT) || read.Result == null)
                throw new TimeoutException("the player stopped answering after:\n" + screen);
            if (read.Result == "bad command: " + SYNC)
                return screen.ToString();
            screen.AppendLine(read.Result);
        }
    }

    /// <summary>Ends the input, as a person closing the game, waits for the player to exit and fails on a logged exception.</summary>
    public void Stop()
    {
        mProcess.StandardInput.Close();
        if (!mProcess.WaitForExit(TIMEOUT))
            throw new TimeoutException("the player did not quit");
        mProcess.WaitForExit();
        mProcess.Dispose();
        mProcess = null;
        if (Err.Contains("Exception"))
            throw new InvalidOperationException("the player logged an exception:\n" + Err);
    }

    /// <summary>The swords of the last arena a screen showed: name, x, y, level, kills.</summary>
    public static List<(string Name, float X, float Y, int Level, int Kills)> Swords(string screen)
    {
        int start = screen.LastIndexOf("[arena]");
        return start < 0 ? new() : SWORD.Matches(screen.Substring(start)).Select(m => (m.Groups[1].Value,
            float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture),
            int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value))).ToList();
    }

    public void Dispose()
    {
        if (mProcess != null && !mProcess.HasExited)
        {
            mProcess.Kill(true);
            mProcess.WaitForExit();
        }
        mProcess?.Dispose();
        Directory.Delete(DataPath, true);
    }
}
