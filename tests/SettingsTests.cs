/*
 * Tests the options, save and load screens by tapping keys and reading Game1's private fields
 * through Driver.Get, with Values giving the preferences in the order a save file stores them.
 * Defaults holds that order for a fresh game: it is what R restores and what a restarted game
 * starts with. Select steps the options cursor with Right until it reaches the wanted index. The
 * file tests each work in a new temporary directory, passed to the game as its path, so saves from
 * one test never show up in another.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Constant_Through_the_Ages.Tests
{
    /// <summary>
    /// Jobs 3 to 5: the options, save and load screens.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Eighteen values in Values order: player type, three era percents summing to 100, then
        /// the enemy counts, the player and enemy settings and the body duration.
        /// </summary>
        private static readonly string[] Defaults =
            { "modern", "40", "40", "20", "200", "20", "20", "15", "100", "1", "1", "1", "1", "1", "1", "1", "50", "60" };

        /// <summary>
        /// Right moves the cursor one index and wraps from 17 to 0, so this loop reaches any index
        /// from 0 to 17; any other index never matches and the loop does not end.
        /// </summary>
        private static void Select(Driver d, int option)
        {
            while (d.Get<int>("optionSelected") != option)
            {
                d.Tap(Keys.Right);
            }
        }

        [Fact]
        public void SpaceAndEnterChangeTheSelectedOptionByTheHeldStep()
        {
            using (Driver d = new Driver())
            {
                d.ToMenu();
                // O opens the options with the cursor on 0, the player type; one Right moves it to
                // 1, the total enemies.
                d.Tap(Keys.O);
                d.Tap(Keys.Right);
                // Space alone adds 1, to the preferences and to Game1's own totalEnemies copy.
                d.Tap(Keys.Space);
                Assert.Equal(201, d.Game.preferences.TotalEnemies);
                Assert.Equal(201, d.Get<int>("totalEnemies"));

                // Worked steps from 201: Z with Space adds 10 (211), X 50 (261), C 100 (361), V
                // 1000 (1361), Shift 5 (1366); Enter alone subtracts 1 (1365), and Shift with Z
                // subtracts 10 (1355), so Z outranks Shift when both are held.
                int[] expected = { 211, 261, 361, 1361, 1366, 1365, 1355 };
                Keys[][] presses =
                {
                    new[] { Keys.Z, Keys.Space }, new[] { Keys.X, Keys.Space }, new[] { Keys.C, Keys.Space },
                    new[] { Keys.V, Keys.Space }, new[] { Keys.LeftShift, Keys.Space }, new[] { Keys.Enter },
                    new[] { Keys.LeftShift, Keys.Z, Keys.Enter }
                };

                for (int i = 0; i < presses.Length; i++)
                {
                    d.Tap(presses[i]);
                    Assert.Equal(expected[i], d.Game.preferences.TotalEnemies);
                }

                // Option 2 is enemies at once: Enter takes it from 20 to 19, and atAnyTime
                // follows.
                d.Tap(Keys.Right);
                d.Tap(Keys.Enter);
                Assert.Equal(19, d.Game.preferences.EnemiesAtOnce);
                Assert.Equal(19, d.Get<int>("atAnyTime"));

                // Moves wrap between 0 and 17 rather than keeping the column.
                d.Tap(Keys.Left);
                d.Tap(Keys.Left);
                d.Tap(Keys.Left);
                Assert.Equal(17, d.Get<int>("optionSelected"));
                // From 17, Right wraps to 0; Up from 0 wraps to 17; after Left to 16, Down wraps
                // to 0.
                d.Tap(Keys.Right);
                Assert.Equal(0, d.Get<int>("optionSelected"));
                d.Tap(Keys.Up);
                Assert.Equal(17, d.Get<int>("optionSelected"));
                d.Tap(Keys.Left);
                d.Tap(Keys.Down);
                Assert.Equal(0, d.Get<int>("optionSelected"));

                // R restores all 18 defaults and the totalEnemies copy.
                d.Tap(Keys.R);
                Assert.Equal(Defaults, d.Values());
                Assert.Equal(200, d.Get<int>("totalEnemies"));
            }
        }

        [Fact]
        public void PlayerTypeCyclesTheErasAndSwapsTheDefaultHealth()
        {
            using (Driver d = new Driver())
            {
                d.ToMenu();
                d.Tap(Keys.O);

                // Space on option 0 cycles modern, future, ancient and back to modern; future's
                // default health is 200 and the others' 100, and playerType follows.
                string[] types = { "future", "ancient", "modern" };
                int[] healths = { 200, 100, 100 };

                for (int i = 0; i < types.Length; i++)
                {
                    d.Tap(Keys.Space);
                    Assert.Equal(types[i], d.Game.preferences.PlayerType.ToString());
                    Assert.Equal(healths[i], d.Game.preferences.PlayerHealth);
                    Assert.Equal(types[i], d.Get<CharacterType>("playerType").ToString());
                }

                // A health of the player's own choosing stays through the cycle.
                Select(d, 6);
                // Option 6 is player health: Z with Space makes it 110. Enter on option 0 also
                // steps from modern to future, yet health stays 110 rather than 200.
                d.Tap(Keys.Z, Keys.Space);
                Select(d, 0);
                d.Tap(Keys.Enter);
                Assert.Equal(CharacterType.future, d.Game.preferences.PlayerType);
                Assert.Equal(110, d.Game.preferences.PlayerHealth);
            }
        }

        [Fact]
        public void BackspaceLeavesOnlyWithValidValues()
        {
            using (Driver d = new Driver())
            {
                d.ToMenu();
                d.Tap(Keys.O);

                // At a sum of 100 an era percent cannot grow.
                Select(d, 3);
                d.Tap(Keys.Space);
                Assert.Equal(40, d.Game.preferences.ErasPercent[0]);

                // Enter takes the first percent to 39 and the sum to 99, so Back stays on the
                // options and sets error.
                d.Tap(Keys.Enter);
                d.Tap(Keys.Back);
                Assert.Equal("options", d.State());
                Assert.True(d.Get<bool>("error"));

                // -10, 90 and 20 sum to 100, but a percent is negative.
                d.Tap(Keys.R);
                for (int i = 0; i < 5; i++)
                {
                    d.Tap(Keys.Z, Keys.Enter);
                }

                Select(d, 4);
                d.Tap(Keys.X, Keys.Space);
                Assert.Equal(new[] { -10, 90, 20 }, d.Game.preferences.ErasPercent);
                d.Tap(Keys.Back);
                Assert.Equal("options", d.State());

                d.Tap(Keys.R);
                Select(d, 7);
                // Enter on option 7 takes player speed from 1 to 0, which Back also refuses.
                d.Tap(Keys.Enter);
                Assert.Equal(0, d.Game.preferences.PlayerSpeed);
                d.Tap(Keys.Back);
                Assert.Equal("options", d.State());

                // Space puts the speed back at 1.
                d.Tap(Keys.Space);

                // A shot cannot take a negative accuracy.
                Select(d, 9);
                // On option 9, X with Enter takes accuracy from 20 down by 50 to -30.
                d.Tap(Keys.X, Keys.Enter);
                Assert.Equal(-30, d.Game.preferences.PlayerAccuracy);
                d.Tap(Keys.Back);
                Assert.Equal("options", d.State());

                // X with Space returns accuracy to 20; with every value valid, Back reaches the
                // menu and clears error.
                d.Tap(Keys.X, Keys.Space);
                d.Tap(Keys.Back);
                Assert.Equal("menu", d.State());
                Assert.False(d.Get<bool>("error"));
            }
        }

        [Fact]
        public void OWritesTheSettingsInOrderAndListsTheNameOnce()
        {
            // The path given at the prompt is this directory, and the path typed on the save
            // screen is appended to it, giving its saves folder.
            string dir = Directory.CreateTempSubdirectory("ctta").FullName;
            Directory.CreateDirectory(dir + "/saves");
            // Eighteen distinct values in Values order, which is also the line order expected in
            // the save file.
            string[] values = { "future", "10", "30", "60", "7", "8", "9", "11", "12", "13", "14", "15", "16", "17", "18", "19", "21", "22" };

            using (Driver d = new Driver())
            {
                d.ToMenu(dir);
                Preferences p = d.Game.preferences;
                p.PlayerType = CharacterType.future;
                p.ErasPercent[0] = 10;
                p.ErasPercent[1] = 30;
                p.ErasPercent[2] = 60;
                p.TotalEnemies = 7;
                p.EnemiesAtOnce = 8;
                p.PlayerAccuracy = 9;
                p.PlayerFiringSpeed = 11;
                p.PlayerHealth = 12;
                p.PlayerSpeed = 13;
                p.AncientSpeed = 14;
                p.ModernSpeed = 15;
                p.FutureSpeed = 16;
                p.AncientHealth = 17;
                p.ModernHealth = 18;
                p.FutureHealth = 19;
                p.EnemyAccuracy = 21;
                p.BodyDuration = 22;

                // S opens the save screen and Enter starts typing the file name, which begins as
                // Title; five Backs clear it.
                d.Tap(Keys.S);
                d.Tap(Keys.Enter);
                Assert.Equal("fileName", d.Get<object>("typing").ToString());
                for (int i = 0; i < "Title".Length; i++)
                {
                    d.Tap(Keys.Back);
                }

                d.Type("Mine");
                d.Tap(Keys.Enter);
                Assert.Equal("filePath", d.Get<object>("typing").ToString());
                d.Type("/saves");
                d.Tap(Keys.Enter);
                Assert.Equal("none", d.Get<object>("typing").ToString());
                // With no field active, O writes Mine.txt, lists Mine in SavedFiles.txt and
                // returns to the menu.
                d.Tap(Keys.O);

                Assert.Equal("menu", d.State());
                Assert.Equal(values, File.ReadAllLines(dir + "/saves/Mine.txt"));
                Assert.Equal(new[] { "Mine" }, File.ReadAllLines(dir + "/saves/SavedFiles.txt"));

                // Saving again under the same name leaves Mine listed once.
                d.Tap(Keys.S);
                d.Tap(Keys.O);
                Assert.Equal(new[] { "Mine" }, File.ReadAllLines(dir + "/saves/SavedFiles.txt"));
            }

            // After a restart the save loads back into the options.

            using (Driver d = new Driver())
            {
                // A new game pointed at the saves folder starts from the defaults; L opens the
                // load screen on the first listed save and Enter loads it.
                d.ToMenu(dir + "/saves");
                Assert.Equal(Defaults, d.Values());
                d.Tap(Keys.L);
                d.Tap(Keys.Enter);
                Assert.Equal(values, d.Values());
            }
        }

        [Fact]
        public void NoSaveWhileAFieldIsActiveOrWhenEightAreSaved()
        {
            // The directory must stay empty through this test: no save may be written.
            string dir = Directory.CreateTempSubdirectory("ctta").FullName;

            using (Driver d = new Driver())
            {
                d.ToMenu(dir);
                d.Tap(Keys.S);
                d.Tap(Keys.Enter);
                // Forty-six letters are typed, but the name stops at 40 characters, Title plus 35.
                d.Type("oooooooooooooooooooooooooooooooooooooooooooooo");
                Assert.Equal("save", d.State());
                Assert.Equal(("Title" + new string('o', 35)), d.Get<string>("fileName"));

                // Enter moves to the path field, so the O pressed there is typed into the path and
                // does not save.
                d.Tap(Keys.Enter);
                d.Tap(Keys.O);
                Assert.Equal("save", d.State());
                Assert.Equal(dir + "o", d.Game.filePath);
                Assert.Empty(Directory.GetFiles(dir));

                // Back removes that o and Enter closes the field; with eight names already listed,
                // O still writes nothing.
                d.Tap(Keys.Back);
                d.Tap(Keys.Enter);
                d.Game.preferences.savedFiles.AddRange(new[] { "1", "2", "3", "4", "5", "6", "7", "8" });
                d.Tap(Keys.O);
                Assert.Equal("save", d.State());
                Assert.Empty(Directory.GetFiles(dir));
            }
        }

        [Fact]
        public void EnterLoadsTheSelectedSaveAndUpDownWrap()
        {
            string dir = Directory.CreateTempSubdirectory("ctta").FullName;
            // Three names are listed but only a and b have files, and b names its player robot.
            File.WriteAllLines(dir + "/SavedFiles.txt", new[] { "a", "b", "c" });
            File.WriteAllLines(dir + "/a.txt", new[] { "ancient", "50", "25", "25", "30", "3", "5", "6", "70", "2", "3", "4", "5", "6", "7", "8", "9", "10" });
            File.WriteAllLines(dir + "/b.txt", new[] { "robot", "0", "0", "100", "12", "4", "5", "6", "70", "2", "3", "4", "5", "6", "7", "8", "9", "10" });

            using (Driver d = new Driver())
            {
                d.ToMenu(dir);
                d.Tap(Keys.L);
                // Load opens on the first name; Up wraps to the last, and two Downs go from c to a
                // to b.
                Assert.Equal("a", d.Get<string>("fileName"));
                d.Tap(Keys.Up);
                Assert.Equal("c", d.Get<string>("fileName"));
                d.Tap(Keys.Down);
                d.Tap(Keys.Down);
                Assert.Equal("b", d.Get<string>("fileName"));
                d.Tap(Keys.Enter);

                Assert.Equal("menu", d.State());
                // The player type robot loads as modern, the other 17 values load as written, and
                // totalEnemies follows.
                Assert.Equal(new[] { "modern", "0", "0", "100", "12", "4", "5", "6", "70", "2", "3", "4", "5", "6", "7", "8", "9", "10" }, d.Values());
                Assert.Equal(12, d.Get<int>("totalEnemies"));

                d.Tap(Keys.L);
                // The load screen reopens on b, so Up selects a, and Enter loads its ancient
                // player and 30 enemies.
                d.Tap(Keys.Up);
                d.Tap(Keys.Enter);
                Assert.Equal(CharacterType.ancient, d.Game.preferences.PlayerType);
                Assert.Equal(30, d.Game.preferences.TotalEnemies);
            }
        }

        [Fact]
        public void KDropsTheSelectedNameUntilNoSavedFilesShows()
        {
            string dir = Directory.CreateTempSubdirectory("ctta").FullName;
            // Two listed names, neither with a file behind it.
            File.WriteAllLines(dir + "/SavedFiles.txt", new[] { "a", "b" });

            using (Driver d = new Driver())
            {
                d.ToMenu(dir);
                d.Tap(Keys.L);
                d.Tap(Keys.Down);
                // K removes the selected b and the selection falls back to a; a second K empties
                // the list, and the screen shows No Saved Files.
                d.Tap(Keys.K);
                Assert.Equal(new List<string> { "a" }, d.Game.preferences.savedFiles);
                Assert.Equal("a", d.Get<string>("fileName"));
                d.Tap(Keys.K);
                Assert.Empty(d.Game.preferences.savedFiles);
                Assert.Equal("No Saved Files", d.Get<string>("fileName"));
            }
        }

        [Fact]
        public void PSwitchesToThePresetsAndEnterAppliesEach()
        {
            // Each preset's name, with the 18 values Enter should apply, in Values order.
            Dictionary<string, string[]> presets = new Dictionary<string, string[]>
            {
                { "FastPaced_Easy", new[] { "modern", "40", "30", "30", "300", "70", "20", "10", "1100", "1", "1", "1", "1", "1", "1", "1", "50", "80" } },
                { "InstaDeath_Medium", new[] { "modern", "0", "100", "0", "200", "10", "10", "12", "1", "2", "1", "1", "1", "1", "1", "1", "40", "150" } },
                { "AncientWarrior_Challenge", new[] { "ancient", "50", "15", "35", "200", "20", "20", "15", "1", "1", "1", "1", "2", "1", "1", "1", "50", "150" } },
                { "FutureWarrior_Easy", new[] { "future", "70", "5", "25", "200", "20", "20", "15", "200", "1", "3", "2", "1", "1", "1", "1", "10", "150" } },
                { "AncientWarrior_Challenge2", new[] { "ancient", "0", "0", "100", "5", "5", "20", "15", "1", "1", "1", "1", "2", "1", "1", "1", "50", "60" } },
                { "Attack_of_the_Sentinels", new[] { "modern", "0", "0", "100", "3000", "600", "15", "5", "1000", "2", "1", "1", "1", "1", "1", "1", "50", "0" } },
            };

            using (Driver d = new Driver())
            {
                d.ToMenu();
                d.Tap(Keys.L);
                // With no saves, the list shows No Saved Files; P switches to the presets,
                // starting at FastPaced_Easy, and P again switches back.
                Assert.Equal("No Saved Files", d.Get<string>("fileName"));
                d.Tap(Keys.P);
                Assert.Equal("FastPaced_Easy", d.Get<string>("fileName"));
                d.Tap(Keys.P);
                Assert.Equal("No Saved Files", d.Get<string>("fileName"));
                // The third P returns to the presets. Down steps until each name is selected,
                // Enter applies it and returns to the menu, and L reopens the load screen still on
                // the presets for the next search.
                d.Tap(Keys.P);

                foreach (KeyValuePair<string, string[]> preset in presets)
                {
                    while (d.Get<string>("fileName") != preset.Key)
                    {
                        d.Tap(Keys.Down);
                    }

                    d.Tap(Keys.Enter);
                    Assert.Equal("menu", d.State());
                    Assert.Equal(preset.Value, d.Values());
                    d.Tap(Keys.L);
                }
            }
        }
    }
}
