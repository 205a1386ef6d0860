/*
 * Drives whole rounds through Driver and asserts on the game's state, both public and private.
 * Round leaves the path prompt with Tab, writes the player type and settings into the preferences,
 * applies them and taps P. Enemy places extra enemies straight into characterList at fixed points.
 * Each test then runs a counted number of updates, pressing keys or mouse buttons between them,
 * and checks health, actions, bullet counts or positions. Distances are measured from (450, 375),
 * Driver's starting pointer and the centre the tests use for the player, so changing one update
 * count usually means recounting the assertions after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Constant_Through_the_Ages.Tests
{
    /// <summary>
    /// Jobs 6 to 11: rounds, the three players, the enemies and the music.
    /// </summary>
    public class RoundTests
    {
        /// <summary>
        /// Leaves the prompt, sets the preferences as the options screen does and presses P.
        /// </summary>
        private static Driver Round(CharacterType player, Action<Preferences> settings = null)
        {
            // A new Driver has already run its first frame, so the path prompt is showing; ToMenu
            // with no argument leaves it with Tab and sets no path.
            Driver d = new Driver();
            d.ToMenu();
            d.Game.preferences.PlayerType = player;
            if (settings != null)
            {
                settings(d.Game.preferences);
            }

            // The edited preferences are applied as the options screen would apply them, after
            // PlayerType and any settings are written, so the round started by P uses them.
            d.Game.AssignPreferences(d.Game.preferences);
            // Tap holds P for one update and releases it for the next; the first test counts that
            // release as the round's first update.
            d.Tap(Keys.P);
            return d;
        }

        /// <summary>
        /// Adds an enemy of this era at this point, as a spawn does off screen.
        /// </summary>
        private static T Enemy<T>(Driver d, float x, float y) where T : ICharacter
        {
            // Every enemy made here gets true as its second constructor argument, and Enemies
            // relies on such characters reporting isAI. The public location field is set by
            // reflection after construction, and the enemy is added straight to characterList
            // rather than spawned.
            T enemy = (T)Activator.CreateInstance(typeof(T), d.Game, true);
            typeof(T).GetField("location").SetValue(enemy, new Vector2(x, y));
            d.Game.characterList.Add(enemy);
            return enemy;
        }

        private static List<ICharacter> Enemies(Driver d)
        {
            // Keeps the characters with isAI set; the player at characterList[0] is not among
            // them, since the first test finds only the player in characterList and then exactly
            // one enemy here.
            return d.Game.characterList.Where(c => c.isAI).ToList();
        }

        [Fact]
        public void RoundSpawnsAfterTheIntermissionWithinTheLimitsAndEndsWhenAllAreKilled()
        {
            // All eras are ancient so every enemy can be cast to AncientCharacter in the loop
            // below; three enemies in total, at most two at once.
            using (Driver d = Round(CharacterType.modern, p =>
            {
                p.ErasPercent[0] = 100;
                p.ErasPercent[1] = 0;
                p.ErasPercent[2] = 0;
                p.TotalEnemies = 3;
                p.EnemiesAtOnce = 2;
                p.BodyDuration = 10;
            }))
            {
                // The release of P was the first update of the round.
                d.Frames(118);
                // After 118 more updates, 119 counting the release of P, only the player exists;
                // the next update brings the first enemy.
                Assert.Single(d.Game.characterList);
                d.Frames(1);
                Assert.Single(Enemies(d));

                HashSet<ICharacter> spawned = new HashSet<ICharacter>();
                int frames = 0;
                // Each pass checks the at-once limit of 2, records every enemy seen and takes 5
                // from each living one, so enemies die within a few updates and the next can
                // spawn; the 1000-update cap ends the loop if the round never finishes.
                while (d.State() == "gameplay" && frames++ < 1000)
                {
                    Assert.True(Enemies(d).Count <= 2);
                    foreach (AncientCharacter enemy in Enemies(d))
                    {
                        spawned.Add(enemy);
                        if (enemy.health > 0)
                        {
                            enemy.health -= 5;
                        }
                    }

                    d.Frames(1);
                }

                // Three distinct enemies over the round means the total of 3 was reached and not
                // passed, and killing them all returns to the menu.
                Assert.Equal("menu", d.State());
                Assert.Equal(3, spawned.Count);

                // Starting another round and pressing Back right away also ends on the menu.
                d.Tap(Keys.P);
                d.Tap(Keys.Back);
                Assert.Equal("menu", d.State());
            }
        }

        [Fact]
        public void SpawnsFollowTheEraPercents()
        {
            // Each row is one set of era percents: an era at zero must produce no enemy, while 30
            // enemies at a 50/50 split are expected to include both eras.
            int[][] percents = { new[] { 0, 100, 0 }, new[] { 0, 0, 100 }, new[] { 50, 0, 50 }, new[] { 0, 50, 50 } };
            Type[] types = { typeof(AncientCharacter), typeof(ModernCharacter), typeof(FutureCharacter) };

            foreach (int[] percent in percents)
            {
                using (Driver d = Round(CharacterType.modern, p =>
                {
                    percent.CopyTo(p.ErasPercent, 0);
                    p.TotalEnemies = 30;
                    p.EnemiesAtOnce = 30;
                }))
                {
                    // 150 updates cover the 119-update intermission and leave room for all 30 to
                    // spawn, since up to 30 may be alive at once.
                    d.Frames(150);

                    Assert.Equal(30, Enemies(d).Count);
                    // The eras with a nonzero percent, in the order of types, must equal the
                    // distinct enemy types present, sorted into that same order.
                    Assert.Equal(
                        types.Where((t, i) => percent[i] > 0),
                        Enemies(d).Select(e => e.GetType()).Distinct().OrderBy(t => Array.IndexOf(types, t)));
                }
            }
        }

        [Fact]
        public void AncientSwingHitsTheFirstLivingEnemyInReachOnly()
        {
            // ModernHealth 2 gives these enemies 10 health, so one sword hit of 5 leaves 5.
            using (Driver d = Round(CharacterType.ancient, p => p.ModernHealth = 2))
            {
                d.Point(650, 375);
                d.Frames(1);

                // The sword tip is 20 pixels right of the centre, at (470, 375).
                ModernCharacter dead = Enemy<ModernCharacter>(d, 470, 375);
                // The enemy at the tip is already dead, so the swing must pass over it.
                dead.health = 0;
                // first is added before second although second is nearer the tip, and only first
                // is expected to be hit, so the target follows characterList order among living
                // enemies in reach; far at 560 is out of reach.
                ModernCharacter first = Enemy<ModernCharacter>(d, 500, 375);
                ModernCharacter second = Enemy<ModernCharacter>(d, 480, 375);
                ModernCharacter far = Enemy<ModernCharacter>(d, 560, 375);

                // Holding the left button for 15 updates covers the swing.
                d.Button(1, true);
                d.Frames(15);
                d.Button(1, false);

                Assert.Equal(5, first.health);
                Assert.Equal(10, second.health);
                Assert.Equal(10, far.health);
            }
        }

        [Fact]
        public void AncientBlockStopsEnemyBullets()
        {
            // EnemyAccuracy 1 lets the single modern enemy at 600 hit the player.
            using (Driver d = Round(CharacterType.ancient, p => p.EnemyAccuracy = 1))
            {
                AncientCharacter player = (AncientCharacter)d.Game.characterList[0];
                Enemy<ModernCharacter>(d, 600, 375);

                // In 40 updates one bullet lands: 100 minus the 4 a modern hit takes gives 96.
                d.Frames(40);
                Assert.Equal(96, player.health);

                // Holding the right button puts the player in block for 60 updates, and no further
                // hit lands in that time.
                d.Button(3, true);
                d.Frames(60);
                Assert.Equal(Action.block, player.action);
                Assert.Equal(96, player.health);
            }
        }

        [Fact]
        public void ModernFireIsSpacedAndABulletTakesTenFromTheFirstEnemy()
        {
            using (Driver d = Round(CharacterType.modern, p =>
            {
                // Accuracy 1 and firing speed 15 give one shot every 15 updates; ModernHealth 4
                // gives the enemies 20 health.
                p.PlayerAccuracy = 1;
                p.PlayerFiringSpeed = 15;
                p.ModernHealth = 4;
            }))
            {
                ModernCharacter player = (ModernCharacter)d.Game.characterList[0];

                // Upwards nothing is hit: the first shot comes on the firing frame, 8 updates
                // after the press, then one every 15.
                d.Point(450, 100);
                // Shots fall on updates 8, 23, 38 and 53 after the press, so 52 updates give 3
                // bullets and the 53rd gives the fourth.
                d.Button(1, true);
                d.Frames(52);
                Assert.Equal(3, player.bulletList.Count);
                d.Frames(1);
                Assert.Equal(4, player.bulletList.Count);
                d.Button(1, false);
                d.Frames(1);

                // Both enemies sit on the line y = 398, right of the player, first nearer than
                // second.
                ModernCharacter first = Enemy<ModernCharacter>(d, 600, 398);
                ModernCharacter second = Enemy<ModernCharacter>(d, 640, 398);
                d.Point(700, 375);
                d.Button(1, true);
                // Nine updates reach the first firing update at 8, so at least one bullet goes
                // right before the release.
                d.Frames(9);
                d.Button(1, false);
                // shots counts every bullet still alive, the upward ones included; 30 updates
                // later there is one fewer, the one that took 10 from first and left second at 20.
                int shots = player.bulletList.Count;
                d.Frames(30);

                Assert.Equal(10, first.health);
                Assert.Equal(20, second.health);
                Assert.Equal(shots - 1, player.bulletList.Count);
            }
        }

        [Fact]
        public void AimedShotGoesThroughElevenEnemies()
        {
            using (Driver d = Round(CharacterType.modern, p => p.ModernHealth = 4))
            {
                ModernCharacter player = (ModernCharacter)d.Game.characterList[0];
                List<ModernCharacter> row = new List<ModernCharacter>();
                for (int i = 0; i < 12; i++)
                {
                    // Twelve enemies 17 pixels apart, from 500 to 687, each with 20 health.
                    row.Add(Enemy<ModernCharacter>(d, 500 + (17 * i), 398));
                }

                d.Point(700, 375);
                // The right button is held for 45 updates before the left one fires, and 60
                // updates give the shot time to travel past the row.
                d.Button(3, true);
                d.Frames(45);
                d.Button(1, true);
                d.Frames(60);

                // Each enemy the shot passes through is hit once.
                Assert.Empty(player.bulletList);
                Assert.All(row.Take(11), e => Assert.Equal(10, e.health));
                // The twelfth enemy, at 687, keeps its 20 health, and no bullet is left in
                // bulletList.
                Assert.Equal(20, row[11].health);
            }
        }

        [Fact]
        public void FutureMomentumGrowsToAHundredAndASwingHitsOnceAWhileTheTargetRecoils()
        {
            using (Driver d = Round(CharacterType.future, p =>
            {
                // No enemies spawn, so only the two placed later are in play.
                p.TotalEnemies = 0;
                p.ModernHealth = 4;
            }))
            {
                FutureCharacter player = (FutureCharacter)d.Game.characterList[0];
                d.Point(650, 375);
                // Holding W for 85 updates raises speed to 85, one per update.
                d.Hold(Keys.W);
                d.Frames(85);
                Assert.Equal(85, player.speed);

                // The grass has scrolled under the player in three columns of tiles.
                Assert.Equal(3, d.Get<Background>("background").grassLocations.Select(g => Math.Round(g.X)).Distinct().Count());

                // Below 90 a button starts no swing.
                d.Button(3, true);
                // At 85, below 90, the right button starts no swing and transition stays false.
                d.Frames(1);
                Assert.False(player.transition);
                d.Button(3, false);

                // Thirty more updates would reach 115, but speed is expected to stop at 100.
                d.Frames(30);
                Assert.Equal(100, player.speed);

                d.Button(3, true);
                // Waits with the right button held until wait reads 2, then places the targets so
                // the following update is the one that strikes.
                while (player.wait != 2)
                {
                    d.Frames(1);
                }

                // The right button swings to the left of the facing, 70 pixels from the centre.
                ModernCharacter swingSide = Enemy<ModernCharacter>(d, 450, 305);
                // The target 70 pixels below, on the other side, keeps its 20 health.
                ModernCharacter otherSide = Enemy<ModernCharacter>(d, 450, 445);
                d.Frames(1);
                Assert.Equal(SpriteEffects.FlipHorizontally, player.spriteEffects);
                Assert.Equal(15, swingSide.health);
                Assert.Equal(20, otherSide.health);

                // Held in place beside the swinging player, the target is hit again only once its
                // 30-update recoil is over.
                for (int i = 0; i < 35; i++)
                {
                    // Resetting location every update undoes any movement, so only the recoil
                    // decides when the second hit of 5 lands: health stays 15 for i 0 to 28 and is
                    // 10 from i 29.
                    swingSide.location = new Vector2(450, 305);
                    d.Frames(1);
                    Assert.Equal(i < 29 ? 15 : 10, swingSide.health);
                }
            }
        }

        [Fact]
        public void AncientEnemySwingTakesOneUnlessBlockedOrOutOfReach()
        {
            // Three rounds: an ancient enemy against a modern player, against a blocking ancient
            // player, and against a player running away.
            using (Driver d = Round(CharacterType.modern))
            {
                ModernCharacter player = (ModernCharacter)d.Game.characterList[0];
                // Forty pixels left of the player is within reach; in 20 updates one swing takes
                // 1.
                Enemy<AncientCharacter>(d, 410, 375);
                d.Frames(20);
                Assert.Equal(99, player.health);
            }

            using (Driver d = Round(CharacterType.ancient))
            {
                AncientCharacter player = (AncientCharacter)d.Game.characterList[0];
                // The player blocks toward the pointer, right of and a little below the player, on
                // the side where the enemy at 490 stands.
                d.Point(700, 420);
                d.Button(3, true);
                AncientCharacter enemy = Enemy<AncientCharacter>(d, 490, 375);

                // Q lunges only the player's own swing.
                d.Hold(Keys.Q);
                // While Q is held for 20 updates, the enemy stays where it was placed and the
                // block keeps health at 100.
                d.Frames(20);
                Assert.Equal(100, player.health);
                Assert.Equal(new Vector2(490, 375), enemy.location);

                // Blocking while facing away does not protect.
                d.Point(200, 375);
                // With the pointer moved left of the player while still blocking, a swing gets
                // through within 31 updates.
                d.Frames(31);
                Assert.Equal(99, player.health);
            }

            using (Driver d = Round(CharacterType.modern, p => p.PlayerSpeed = 4))
            {
                ModernCharacter player = (ModernCharacter)d.Game.characterList[0];
                d.Point(700, 375);
                // One update after being placed 40 pixels left, the enemy is already attacking;
                // running with W must take the player out of reach before the swing lands.
                AncientCharacter enemy = Enemy<AncientCharacter>(d, 410, 375);
                d.Frames(1);
                Assert.Equal(Action.attack, enemy.action);

                // The player runs 8 pixels an update away from the swing.
                d.Hold(Keys.W);
                d.Frames(15);
                Assert.Equal(100, player.health);
            }
        }

        [Fact]
        public void ModernEnemyShootsWithin250AndAHitTakesFour()
        {
            using (Driver d = Round(CharacterType.modern, p => p.EnemyAccuracy = 1))
            {
                ModernCharacter player = (ModernCharacter)d.Game.characterList[0];
                // The near enemy is 250 pixels left of the player, the far one 350.
                ModernCharacter near = Enemy<ModernCharacter>(d, 200, 375);
                ModernCharacter far = Enemy<ModernCharacter>(d, 100, 375);
                d.Frames(40);

                // One hit of 4 in 40 updates. The far enemy has fired nothing and walks, having
                // moved right toward the player, while the near one stays at 200.
                Assert.Equal(96, player.health);
                Assert.Empty(far.bulletList);
                Assert.Equal(Action.walk, far.action);
                Assert.True(far.location.X > 100);
                Assert.Equal(200, near.location.X);
            }
        }

        [Fact]
        public void FutureEnemyChargeTakesOneUnlessBlocked()
        {
            using (Driver d = Round(CharacterType.modern, p => p.TotalEnemies = 0))
            {
                ModernCharacter player = (ModernCharacter)d.Game.characterList[0];
                // With no spawns, the future enemy placed 300 pixels left is the only attacker;
                // the loop waits up to 5000 updates for its first hit, which takes exactly 1.
                Enemy<FutureCharacter>(d, 150, 375);

                int frames = 0;
                while (player.health == 100 && frames++ < 5000)
                {
                    d.Frames(1);
                }

                Assert.Equal(99, player.health);
            }

            using (Driver d = Round(CharacterType.ancient, p => p.TotalEnemies = 0))
            {
                // Blocking toward a charge that comes in just below the right stops it.
                AncientCharacter player = (AncientCharacter)d.Game.characterList[0];
                d.Point(700, 400);
                d.Button(3, true);
                FutureCharacter enemy = Enemy<FutureCharacter>(d, 598, 401);
                // waitFourth is private and is set to 0 by reflection; after 60 updates it is
                // expected to read -50 while the player's health stays 100.
                FieldInfo waitFourth = typeof(FutureCharacter).GetField("waitFourth", BindingFlags.NonPublic | BindingFlags.Instance);
                waitFourth.SetValue(enemy, 0);

                d.Frames(60);
                Assert.Equal(-50, waitFourth.GetValue(enemy));
                Assert.Equal(100, player.health);
            }
        }

        [Fact]
        public void KilledEnemiesLieForTheCorpseTimeThenVanish()
        {
            using (Driver d = Round(CharacterType.modern, p => p.BodyDuration = 20))
            {
                // With BodyDuration 20, the three enemies are placed at the top, left and bottom
                // edges.
                AncientCharacter ancient = Enemy<AncientCharacter>(d, 450, 0);
                ModernCharacter modern = Enemy<ModernCharacter>(d, 0, 375);
                FutureCharacter future = Enemy<FutureCharacter>(d, 450, 750);
                // Taking 5 from each leaves it dead, so the next update must put all three in the
                // dying action.
                ancient.health -= 5;
                modern.health -= 5;
                future.health -= 5;

                d.Frames(1);
                Assert.Equal(new[] { Action.dying, Action.dying, Action.dying }, new[] { ancient.action, modern.action, future.action });
                // The bodies are still in characterList after 46 updates and gone by 56, so with
                // BodyDuration 20 they vanish between those counts.
                d.Frames(45);
                Assert.Equal(3, Enemies(d).Count);
                d.Frames(10);
                Assert.Empty(Enemies(d));
            }
        }

        [Fact]
        public void KilledPlayerFallsAndTheEnemiesBackAway()
        {
            using (Driver d = Round(CharacterType.ancient))
            {
                AncientCharacter player = (AncientCharacter)d.Game.characterList[0];
                AncientCharacter ancient = Enemy<AncientCharacter>(d, 350, 375);
                ModernCharacter modern = Enemy<ModernCharacter>(d, 450, 150);
                // Health set straight to 0 puts the player in the dying action on the next update.
                player.health = 0;
                d.Frames(1);
                Assert.Equal(Action.dying, player.action);

                Vector2 centre = new Vector2(450, 375);
                float ancientDistance = Vector2.Distance(ancient.location, centre);
                float modernDistance = Vector2.Distance(modern.location, centre);
                // Within 30 updates both enemies must be more than 20 pixels farther from the
                // centre than when the player fell.
                d.Frames(30);

                Assert.True(Vector2.Distance(ancient.location, centre) > ancientDistance + 20);
                Assert.True(Vector2.Distance(modern.location, centre) > modernDistance + 20);
            }
        }

        [Fact]
        public void FourSongsPlayOnceEachInOrder()
        {
            using (Driver d = new Driver())
            {
                d.ToMenu();
                List<string> played = new List<string>();
                // Songs play in real time, so the loop runs by wall clock for eight seconds
                // instead of by update count, sleeping 10 ms between updates.
                Stopwatch clock = Stopwatch.StartNew();
                while (clock.ElapsedMilliseconds < 8000)
                {
                    d.Frames(1);
                    // songsPlayed is a private counter; each time it rises, the name of the active
                    // song is recorded once.
                    if (d.Get<int>("songsPlayed") > played.Count)
                    {
                        played.Add(MediaPlayer.Queue.ActiveSong.Name);
                    }

                    Thread.Sleep(10);
                }

                Assert.Equal(new[] { "Anamalie", "Son Of A Rocket", "Finding the Balance", "Secrets of the Schoolyard" }, played);
                // After the fourth song nothing is playing.
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            }
        }
    }
}
