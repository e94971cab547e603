/*
 * Boots the program in this process for each test, with a save file of its own and a record of
 * everything it prints. The constructor points UNITY_PLAYERPREFS at a new temporary file and sends
 * Engine output to a StringWriter; Boot, Run and Restart then act on that shared state. Each
 * AtMainMenu and InMission call builds on the previous one. Tests are run one at a time because
 * the environment variable, Engine.Out and the game singletons are shared by the whole process.
 */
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
            // Run returns only the output written by these commands, cut off at the length
            // recorded before they start.
            int from = output.ToString().Length;
            foreach (var c in commands) Host.Run(c);
            return output.ToString().Substring(from);
        }

        /// <summary>
        /// Boots again on the same save file, so anything saved carries over.
        /// </summary>
        public void Restart() { Host.Quit(); Boot(); }

        // A save past the tutorial, on the main menu.
        public static Game AtMainMenu()
        {
            var game = new Game();
            game.Boot();
            ZPlayerPrefs.SetInt("LevelTutorialCompleted", 1);
            game.Run("click StartButton", "wait 3");
            return game;
        }

        // Mission LEVEL opened from the map, with its HQ docked.
        public static Game InMission(int level = 1)
        {
            var game = AtMainMenu();
            UnityEngine.Random.InitState(level);
            // Mission 1 needs no unlocked levels, so level - 1 gives 0.
            Account.instance.LevelsUnlocked = level - 1;
            game.Run("click PlayTab", "wait 1", "click Mission" + level, "wait 1", "click PlayButton", "wait 8");
            return game;
        }

        public static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }

        public string Output { get { return output.ToString(); } }

        public void Dispose()
        {
            Host.Quit();
            Engine.Out = Console.Out;
            if (File.Exists(prefs)) File.Delete(prefs);
        }
    }
}
