/*
 * Drives the game through Driver's simulated key taps to check the startup path prompt and the
 * main menu. The first test writes a SavedFiles.txt into a fresh temporary folder, types that
 * folder as the path and expects Enter to load its lines into preferences, while a second game
 * shows Tab reaching the menu with no names read. The second test opens and leaves each menu
 * screen, starts play after one options change, then quits.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Constant_Through_the_Ages.Tests
{
    /// <summary>
    /// Job 1: the path prompt, and job 2: the main menu.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TypedPathReadsTheSavedNamesAndTabSkipsTheSearch()
        {
            string dir = Directory.CreateTempSubdirectory("ctta").FullName;
            File.WriteAllLines(dir + "/SavedFiles.txt", new[] { "alpha", "beta" });

            using (Driver d = new Driver())
            {
                // Preferences stay null until the prompt is left.
                Assert.Null(d.Game.preferences);

                // One Backspace per character of "C:/Users/" clears the prompt's starting text, as
                // filePath must then equal dir exactly.
                for (int i = 0; i < "C:/Users/".Length; i++)
                {
                    d.Tap(Keys.Back);
                }

                d.Type(dir);
                Assert.Equal(dir, d.Game.filePath);
                d.Tap(Keys.Enter);

                Assert.Equal(new List<string> { "alpha", "beta" }, d.Game.preferences.savedFiles);
                Assert.Equal("menu", d.State());
            }

            using (Driver d = new Driver())
            {
                d.Tap(Keys.Tab);

                // Tab still creates preferences, but with an empty list rather than null.
                Assert.Empty(d.Game.preferences.savedFiles);
                Assert.Equal("menu", d.State());
            }
        }

        [Fact]
        public void MenuKeysOpenTheScreensPlaysTheChosenEraAndQuits()
        {
            using (Driver d = new Driver())
            {
                d.ToMenu();

                foreach (KeyValuePair<Keys, string> screen in new Dictionary<Keys, string> { { Keys.S, "save" }, { Keys.L, "load" }, { Keys.O, "options" } })
                {
                    d.Tap(screen.Key);
                    Assert.Equal(screen.Value, d.State());
                    d.Tap(Keys.Back);
                    Assert.Equal("menu", d.State());
                }

                // Option 0 turns the default modern player into a future one.
                d.Tap(Keys.O);
                d.Tap(Keys.Space);
                d.Tap(Keys.Back);
                d.Tap(Keys.P);

                Assert.Equal("gameplay", d.State());
                ICharacter player = Assert.Single(d.Game.characterList);
                Assert.IsType<FutureCharacter>(player);
                Assert.False(player.isAI);

                // Back leaves gameplay for the menu, where Q quits.
                d.Tap(Keys.Back);
                bool exited = false;
                // The handler is attached before Q because Exiting is raised during that tap.
                d.Game.Exiting += (sender, e) => exited = true;
                d.Tap(Keys.Q);
                Assert.True(exited);
            }
        }
    }
}
