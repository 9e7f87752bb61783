using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Plays the game through its start program: a script of commands in, what it prints out.</summary>
public static class Player
{
    public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "safe-" + System.Guid.NewGuid().ToString("N") + ".prefs"); }

    public static string Play(string script, string prefs = null, string args = "--random-seed 7")
    {
        string file = prefs ?? NewPrefs();
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" --prefs \"" + file + "\" " + args)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
        };
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(script.Replace("; ", "\n") + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (prefs == null) File.Delete(file);
            return output;
        }
    }

    /// <summary>The value a `get` or `show` line prints for a name.</summary>
    public static string Value(string output, string name)
    {
        Match m = Regex.Match(output, @"^\w+ " + Regex.Escape(name) + ": (.*)$", RegexOptions.Multiline);
        Assert.True(m.Success, name + " not in:\n" + output);
        return m.Groups[1].Value.Trim();
    }

    /// <summary>
    /// The usual procedure for a note such as "L23 - R45 - L67" from a dial reading: the first number
    /// passed once a wheel, one pass fewer for each next number, then back right through the contact
    /// area. wrongLast moves the last number.
    /// </summary>
    public static string Dial(string note, float from = 0, int wrongLast = 0)
    {
        MatchCollection parts = Regex.Matches(note, @"([LR])(\d+)");
        StringBuilder s = new StringBuilder();
        float pos = from;
        for (int k = 0; k < parts.Count; k++)
        {
            int sign = parts[k].Groups[1].Value == "L" ? 1 : -1;
            float number = int.Parse(parts[k].Groups[2].Value) + (k == parts.Count - 1 ? wrongLast : 0);
            float travel = ((number - pos) * sign % 100 + 100) % 100;
            if (travel == 0) travel = 100;
            s.Append("turn " + sign * (travel + 100 * (k == 0 ? parts.Count : parts.Count - k)) + "\n");
            pos = number;
        }
        return s.Append("turn -98\n").ToString();
    }
}
