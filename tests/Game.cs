using System;
using System.IO;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the start in this process with its own save file, and keeps what it prints.
    public sealed class Game : IDisposable
    {
        readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        readonly StringWriter output = new StringWriter();

        public Game()
        {
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
            Engine.Out = output;
        }

        public void Boot() { Host.Boot(); }

        public string Run(params string[] commands)
        {
            int from = output.ToString().Length;
            foreach (var c in commands) Host.Run(c);
            return output.ToString().Substring(from);
        }

        public void Restart() { Host.Quit(); Boot(); }

        public string Output { get { return output.ToString(); } }

        public void Dispose()
        {
            Host.Quit();
            Engine.Out = Console.Out;
            if (File.Exists(prefs)) File.Delete(prefs);
        }
    }
}
