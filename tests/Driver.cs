using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Constant_Through_the_Ages.Tests
{
    /// <summary>
    /// Runs one Game1 as Run() does, one update a frame: keys are held through MonoGame's
    /// internal Keyboard.SetKeys, mouse buttons are pressed on the X server through xdotool.
    /// </summary>
    public sealed class Driver : IDisposable
    {
        private static readonly MethodInfo SetKeys =
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// The game being driven.
        /// </summary>
        public readonly Game1 Game = new Game1();

        private int pointerX = 450, pointerY = 375;

        /// <summary>
        /// Creates the game with nothing pressed and runs its first frame, the path prompt.
        /// </summary>
        public Driver()
        {
            this.Game.IsFixedTimeStep = false;
            this.Hold();
            this.Button(1, false);
            this.Button(3, false);
            this.Frames(1);
        }

        /// <summary>
        /// Holds exactly these keys for the next frames.
        /// </summary>
        public void Hold(params Keys[] keys)
        {
            SetKeys.Invoke(null, new object[] { new List<Keys>(keys) });
        }

        /// <summary>
        /// Runs this many updates and draws.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                this.Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Presses the keys for one frame, then releases them for one.
        /// </summary>
        public void Tap(params Keys[] keys)
        {
            this.Hold(keys);
            this.Frames(1);
            this.Hold();
            this.Frames(1);
        }

        /// <summary>
        /// Types letters, digits and / : - _ as a player does.
        /// </summary>
        public void Type(string text)
        {
            foreach (char c in text)
            {
                if (c == '/') this.Tap(Keys.OemQuestion);
                else if (c == ':') this.Tap(Keys.OemSemicolon);
                else if (c == '-') this.Tap(Keys.OemMinus);
                else if (c == '_') this.Tap(Keys.LeftShift, Keys.OemMinus);
                else if (char.IsDigit(c)) this.Tap(Keys.D0 + (c - '0'));
                else if (char.IsUpper(c)) this.Tap(Keys.LeftShift, (Keys)c);
                else this.Tap((Keys)char.ToUpper(c));
            }
        }

        /// <summary>
        /// Leaves the path prompt: Enter with this path, or Tab when it is null.
        /// </summary>
        public void ToMenu(string path = null)
        {
            if (path != null)
            {
                this.Game.filePath = path;
            }

            this.Tap(path != null ? Keys.Enter : Keys.Tab);
        }

        /// <summary>
        /// Puts the pointer at this point of the window.
        /// </summary>
        public void Point(int x, int y)
        {
            this.pointerX = x;
            this.pointerY = y;
            Mouse.SetPosition(x, y);
        }

        /// <summary>
        /// Presses or releases mouse button 1 (left) or 3 (right); moving the pointer makes the
        /// game read the new button state.
        /// </summary>
        public void Button(int button, bool down)
        {
            Process.Start("xdotool", (down ? "mousedown " : "mouseup ") + button).WaitForExit();
            this.Point(this.pointerX, this.pointerY);
        }

        /// <summary>
        /// Reads one of Game1's own fields.
        /// </summary>
        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(this.Game);
        }

        /// <summary>
        /// The name of the screen the game is on.
        /// </summary>
        public string State()
        {
            return this.Get<object>("gameState").ToString();
        }

        /// <summary>
        /// The preferences' 18 values in the order SavePreferences writes them.
        /// </summary>
        public string[] Values()
        {
            Preferences p = this.Game.preferences;
            return new object[]
            {
                p.PlayerType, p.ErasPercent[0], p.ErasPercent[1], p.ErasPercent[2], p.TotalEnemies, p.EnemiesAtOnce,
                p.PlayerAccuracy, p.PlayerFiringSpeed, p.PlayerHealth, p.PlayerSpeed, p.AncientSpeed, p.ModernSpeed,
                p.FutureSpeed, p.AncientHealth, p.ModernHealth, p.FutureHealth, p.EnemyAccuracy, p.BodyDuration
            }.Select(v => v.ToString()).ToArray();
        }

        /// <summary>
        /// Releases every key and button, stops the music and disposes the game.
        /// </summary>
        public void Dispose()
        {
            MediaPlayer.Stop();
            this.Hold();
            this.Button(1, false);
            this.Button(3, false);
            this.Game.Dispose();
        }
    }
}
