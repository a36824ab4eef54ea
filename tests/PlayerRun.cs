/*
 * Starts the player as a separate dotnet process for one run of typed commands and returns
 * everything it printed, failing the test if it wrote to standard error. Every run of one instance
 * shares a single prefs file, so settings saved in one run are seen by the next. Pref and SetPref
 * read and rewrite that file between runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

// Runs the player as the program runs, in a process of its own with its own PlayerPrefs file.
public sealed class PlayerRun : IDisposable
{
    public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".xml");

    public string Run(string type, params string[] commands)
    {
        // Player.dll is taken from the test output folder, and the type argument picks the game.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" " + type)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["PLAYERPREFS_FILE"] = PrefsFile;
        // Proxy variables inherited from the test host are removed, so requests go through Proxy
        // only when it is set.
        foreach (string proxy in new[] { "HTTP_PROXY", "http_proxy", "HTTPS_PROXY", "https_proxy", "ALL_PROXY", "all_proxy" })
        {
            start.Environment.Remove(proxy);
        }
        if (Proxy != null)
        {
            start.Environment["http_proxy"] = Proxy;
        }
        using (Process p = Process.Start(start))
        {
            // Standard error is drained in the background while commands are written and stdout is
            // read, so neither pipe can fill and stall the child.
            var error = p.StandardError.ReadToEndAsync();
            foreach (string command in commands)
            {
                p.StandardInput.WriteLine(command);
            }
            // Closing input marks the end of the command list.
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // Any standard error output fails the test, with that text as the message.
            Assert.True(error.Result == "", error.Result);
            return output;
        }
    }

    public string Proxy;

    public string Pref(string key)
    {
        if (!File.Exists(PrefsFile))
        {
            return null;
        }
        // Returns null when either the file or the key is missing.
        return XDocument.Load(PrefsFile).Root.Elements("pref").Where(e => (string)e.Attribute("key") == key).Select(e => e.Value).FirstOrDefault();
    }

    public void SetPref(string key, string value)
    {
        XDocument doc = File.Exists(PrefsFile) ? XDocument.Load(PrefsFile) : new XDocument(new XElement("prefs"));
        // Removing the old entry first keeps one pref per key.
        doc.Root.Elements("pref").Where(e => (string)e.Attribute("key") == key).Remove();
        doc.Root.Add(new XElement("pref", new XAttribute("key", key), value));
        doc.Save(PrefsFile);
    }

    // A saved result of a level in the form Global keeps it.
    public void SetResult(string mode, int dimention, long time, int clicks)
    {
        // Replaces the whole results pref with a single level whose last and best values are
        // equal.
        SetPref("results", "<results><" + mode + "><level dimention=\"" + dimention + "\" time=\"" + time + "\" clicks_count=\"" + clicks + "\" best_time=\"" + time + "\" best_clicks_count=\"" + clicks + "\" /></" + mode + "></results>");
    }

    public void Dispose()
    {
        File.Delete(PrefsFile);
    }
}
