using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh start of the game for each test: its own data folder, clean engine state.</summary>
    public static class TestGame
    {
        public static string DataDir { get; private set; }

        public static void Reset(string dataDir = null)
        {
            Engine.Reset();
            FB.Logout();
            Parse.ParseUser.LogOut();
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Application.persistentDataPath = DataDir;
            Parse.ParseClient.StorePath = Path.Combine(DataDir, "parse.json");
            FB.AccountFile = Path.Combine(DataDir, "facebook.json");
            PlayerPrefs.Reload();
            Localization.Reload();
            Debug.Echo = false;
        }

        /// <summary>Starts the game as `dotnet run --project host` does; a restart is a quit (PlayerPrefs saved) and keeps the data folder.</summary>
        public static void Start(bool restart = false)
        {
            if (restart)
                PlayerPrefs.Save();
            Reset(restart ? DataDir : null);
            Host.Game.Start();
        }

        /// <summary>Steps frames until the condition holds; fails after the limit.</summary>
        public static void RunUntil(Func<bool> condition, int maxFrames = 900)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return;
                Engine.Step();
            }
            Assert.True(condition(), "condition not met after " + maxFrames + " frames; log:\n" + string.Join("\n", Debug.History));
        }

        /// <summary>Fails with the logged exceptions, if any were logged.</summary>
        public static void AssertNoExceptions()
        {
            string[] exceptions = Debug.History.FindAll(e => e.Key == LogType.Exception).ConvertAll(e => e.Value).ToArray();
            Assert.True(exceptions.Length == 0, string.Join("\n\n", exceptions));
        }

        /// <summary>A player's tap on the owner's button: the object the owner's field of that name holds, else the shown one of that name under it.</summary>
        public static void Tap(Component owner, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            object held = (owner.GetType().GetField(name, flags) ?? typeof(Panel).GetField(name, flags))?.GetValue(owner);
            UICamera.Click(held as GameObject ?? (held as Component)?.gameObject ?? owner.GetComponentsInChildren<Collider>().First(c => c.name == name).gameObject);
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Engine.Step();
        }
    }
}
