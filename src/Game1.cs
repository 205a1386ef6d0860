/*
 * Runs a small MonoGame arena shooter as a keyboard-driven state machine with these screens: a
 * first-run file-path prompt, then menu, save, load, options and gameplay. Update compares the
 * current keyboard with oldState to detect presses, edits the shared Preferences object, and calls
 * Initialize again whenever a round must be rebuilt; Draw renders whichever screen gameState
 * names. AssignPreferences copies the option values into the fields that Initialize and the
 * spawner read. During a round, enemies spawn in era proportions after a countdown, and every
 * non-player character is shifted by the negation of playerMovement. A round must be started by
 * setting gameState to gameplay before calling Initialize, because only that path builds the
 * character list that gameplay Update and Draw index.
 */
namespace Constant_Through_the_Ages
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using System.Linq;

    /// <summary>
    /// This is the game class.
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// This represents the state of the game.
        /// </summary>
        private GameState gameState = GameState.menu;

        /// <summary>
        /// Determines the type of text that the player can type (if any).
        /// </summary>
        private Typing typing = Typing.fileName;

        /// <summary>
        /// Contains the graphics device.
        /// </summary>
        public GraphicsDeviceManager graphics;

        /// <summary>
        /// Contains the sprite batch.
        /// </summary>
        private SpriteBatch spriteBatch;

        /// <summary>
        /// Contains the list of characters.
        /// </summary>
        public List<ICharacter> characterList = new List<ICharacter>();

        /// <summary>
        /// Contains the keyboard from the last game loop.
        /// </summary>
        private KeyboardState oldState;

        /// <summary>
        /// The array of random numbers.
        /// </summary>
        public Random[] randomNumbers = new Random[2];

        /// <summary>
        /// Contains the file path to save from/load from.
        /// </summary>
        public string filePath = "C:/Users/";

        /// <summary>
        /// Contains the file name.
        /// </summary>
        private string fileName = "Title";

        /// <summary>
        /// Contains the preferences for the level.
        /// </summary>
        public Preferences preferences;

        /// <summary>
        /// Contains the background of the game.
        /// </summary>
        private Background background;

        /// <summary>
        /// Contains the renderer to draw the sprites.
        /// </summary>
        private Renderer renderer;

        /// <summary>
        /// The type of player.
        /// </summary>
        private CharacterType playerType;

        /// <summary>
        /// This holds the player index in the character list.
        /// </summary>
        public int playerIndex = 0;

        /// <summary>
        /// This indicates which random number to use.
        /// </summary>
        private int randomSelected = 0;

        /// <summary>
        /// This indicates which save file is selected.
        /// </summary>
        private int saveFileSelected = 0;

        /// <summary>
        /// This indicates which option is selected.
        /// </summary>
        private int optionSelected = 0;

        /// <summary>
        /// This indicates which percent corresponds to which era.
        /// </summary>
        private int[] eraPercent = new int[3];

        /// <summary>
        /// This indicates the enemies left of each era.
        /// </summary>
        private int[] erasLeft = new int[3];

        /// <summary>
        /// This indicates the total enemies.
        /// </summary>
        private int totalEnemies;

        /// <summary>
        /// This holds a value for the time between rounds.
        /// </summary>
        private int intermissionTime = 0;

        /// <summary>
        /// This indicates the enemies left till the next game.
        /// </summary>
        private int enemiesLeft;

        /// <summary>
        /// This indicates the total enemies allowed at any time.
        /// </summary>
        private int atAnyTime;
        
        /// <summary>
        /// Contains the song to play.
        /// </summary>
        private Song song;

        /// <summary>
        /// This tells how many songs have been played.
        /// </summary>
        private int songsPlayed = 0;

        /// <summary>
        /// Determines if the enemies have started spawning.
        /// </summary>
        private bool spawn = false;

        /// <summary>
        /// Represents the player's movement.
        /// </summary>
        public Vector2 playerMovement;

        /// <summary>
        /// Determines if it is the first time that the loop has passed Initialize().
        /// </summary>
        private bool firstTime = true;

        /// <summary>
        /// Determines if the file path has been given.
        /// </summary>
        private bool gotFilePath = false;

        /// <summary>
        /// Determines if saved files should be searched for.
        /// </summary>
        private bool searchForSaves = true;

        /// <summary>
        /// Determines if there are any errors within the Options menu settings.
        /// </summary>
        private bool error = false;

        /// <summary>
        /// This indicates if the Load screen should load from presets or not.
        /// </summary>
        private bool presets = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="Game1"/> class.
        /// </summary>
        public Game1()
        {
            // The manager has to exist in the constructor, before the framework calls Initialize.
            // The preferred back buffer is 900 by 750, and GetRandomLocation reads these same
            // preferred sizes, so changing them also moves the ring where enemies appear.
            this.graphics = new GraphicsDeviceManager(this);
            this.graphics.PreferredBackBufferWidth = 900;
            this.graphics.PreferredBackBufferHeight = 750;
            // Every Content.Load name used later, such as the Grass texture, the songs and the
            // three fonts, is resolved relative to this folder.
            this.Content.RootDirectory = "Content";
            this.IsMouseVisible = true;
        }

        /// <summary>
        /// Loads the content of the game before the game starts.
        /// </summary>
        protected override void Initialize()
        {
            // Initialize runs once from the framework and again from Update: on Tab or Enter at
            // the path prompt and on P from the menu. firstTime stays true until the prompt is
            // answered, and while it is true Draw shows the prompt and Update sends keys only to
            // path typing.
            if (this.firstTime)
            {
                if (this.gotFilePath || !this.searchForSaves)
                {
                    // Preferences is created only on this path, once the prompt has been answered
                    // by Enter (gotFilePath) or Tab (searchForSaves false). The save, load and
                    // options screens dereference this.preferences, and Update only reaches them
                    // after firstTime has turned false here.
                    this.preferences = new Preferences(this);
                    this.firstTime = false;
                    // This first track is not played here. Update plays whatever song is loaded
                    // once songsPlayed is still 0 and the player has stopped, and no branch there
                    // replaces it for count 0.
                    this.song = this.Content.Load<Song>("Anamalie");
                }
            }
            
            // GetRandomLocation draws Y from index 0 and X from index 1. Update also replaces one
            // of the two instances every frame, alternating between them.
            this.randomNumbers[0] = new Random();
            this.randomNumbers[1] = new Random();
            // Each round starts with no pending movement, so nothing is shifted before the
            // player's first Update writes this vector.
            this.playerMovement = new Vector2(0, 0);
            this.renderer = new Renderer();

            // Only the gameplay path builds a round. Calls made while the state is still menu,
            // from the path prompt, just finish setup, which is why the menu's P handler sets the
            // state before calling this method.
            if (this.gameState == GameState.gameplay)
            {
                // A fresh background is built each round; Draw passes its grassLocations to the
                // renderer and gameplay Update calls its Update.
                this.background = new Background(this.Content.Load<Texture2D>("Grass"));
                
                // enemiesLeft counts spawns still owed this round and starts from totalEnemies,
                // the value AssignPreferences last copied from the preferences.
                this.enemiesLeft = this.totalEnemies;

                // With spawn false, the countdown reaching zero starts spawning instead of ending
                // the round; see the intermission logic in Update.
                this.spawn = false;

                // The round opens with a 120-update pause before any enemy is spawned, counted
                // down one per gameplay Update.
                this.intermissionTime = 120;

                // After Clear the list holds exactly the one non-AI character added below, so the
                // player is at index 0 until enemies are appended with isAI true.
                this.characterList.Clear();

                // The player's class follows playerType, which AssignPreferences copies from the
                // options screen's Player Type entry.
                if (this.playerType == CharacterType.ancient)
                {
                    this.characterList.Add(new AncientCharacter(this, false));
                }
                else if (this.playerType == CharacterType.modern)
                {
                    this.characterList.Add(new ModernCharacter(this, false));
                }
                else if (this.playerType == CharacterType.future)
                {
                    this.characterList.Add(new FutureCharacter(this, false));
                }

                // The first character whose isAI is false is taken as the player; right after
                // Clear that is index 0. Update repeats this scan every frame.
                for (int i = 0; i < this.characterList.Count(); i++)
                {
                    if (!this.characterList[i].isAI)
                    {
                        this.playerIndex = i;
                        break;
                    }
                }
            }

            // The base call lets the framework continue its setup, including LoadContent, on every
            // call to this method and not only the first.
            base.Initialize();
        }

        /// <summary>
        /// Loads the content of the game after the initialize method.
        /// </summary>
        protected override void LoadContent()
        {
            // Initialize, and with it this method, runs again for every round, so the first batch
            // is kept.
            if (this.spriteBatch == null)
                this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
        }

        /// <summary>
        /// Unloads the content of the game at the end of the game.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Updates the game.
        /// </summary>
        /// <param name="gameTime">Contains the time since the last update.</param>
        protected override void Update(GameTime gameTime)
        {
            // Q quits only from the menu because on other screens it is a typed letter. gameState
            // starts as menu, so firstTime keeps Q a letter on the first-run path prompt.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed
                        || (Keyboard.GetState().IsKeyDown(Keys.Q) && this.gameState == GameState.menu && !this.firstTime))
            {
                // The gamepad Back button exits from any screen, unlike Q, which is limited to the
                // menu.
                this.Exit();
            }

            // One of the two Random instances is rebuilt every frame. randomSelected alternates 0,
            // 1, 0, 1, so each slot is replaced every second frame.
            this.randomNumbers[this.randomSelected] = new Random();
            this.randomSelected++;

            // The wrap uses Count() - 1, which is 1 for the two-element array, so the index goes
            // back to 0 after slot 1 has been replaced.
            if (this.randomSelected > this.randomNumbers.Count() - 1)
            {
                this.randomSelected = 0;
            }

            // Nothing in this branch runs until the path prompt has been answered. The else branch
            // at the end of the method handles the prompt instead.
            if (!this.firstTime)
            {
                // A new track starts only when the media player has stopped and fewer than four
                // tracks have played. For count 0 the song loaded in Initialize is used, counts 1
                // to 3 load the next track, and from 4 on the music stays silent.
                if (!(this.songsPlayed >= 4
                    || MediaPlayer.State != MediaState.Stopped))
                {
                    if (this.songsPlayed == 1)
                    {
                        this.song = this.Content.Load<Song>("Son Of A Rocket");
                    }
                    else if (this.songsPlayed == 2)
                    {
                        this.song = this.Content.Load<Song>("Finding the Balance");
                    }
                    else if (this.songsPlayed == 3)
                    {
                        this.song = this.Content.Load<Song>("Secrets of the Schoolyard");
                    }

                    MediaPlayer.Play(this.song);
                    // The counter is raised after Play, so the next stop selects the following
                    // track in the chain above.
                    this.songsPlayed++;
                }

                // All screens except gameplay share the text-entry block below and then branch on
                // gameState for their own keys.
                if (this.gameState != GameState.gameplay)
                {
                    // ReturnLetterTyped returns a single space when no handled key is down.
                    // Requiring the state to differ from oldState means a held key adds one
                    // character rather than one per frame. The menu is excluded so that P, S, L
                    // and O act as commands there.
                    if (this.ReturnLetterTyped(Keyboard.GetState()) != " " && this.oldState != Keyboard.GetState() && this.gameState != GameState.menu)
                    {
                        // typing selects the field being edited. The load and options screens keep
                        // it at none, so this block edits text only on the save screen while a
                        // field is chosen.
                        if (this.typing != Typing.none)
                        {
                            string text = string.Empty;

                            // The active field is copied into text, edited, and written back to
                            // the same field below.
                            if (this.typing == Typing.fileName)
                            {
                                text = this.fileName;
                            }
                            else if (this.typing == Typing.filePath)
                            {
                                text = this.filePath;
                            }

                            // The file name is capped at 40 characters and the path is not capped.
                            // Back is always accepted so a full name can still shrink: a
                            // 40-character name rejects letters but still loses one character on
                            // Back.
                            if (this.typing == Typing.filePath || (this.typing == Typing.fileName && text.Length < 40)
                                || this.ReturnLetterTyped(Keyboard.GetState()) == "Back")
                            {
                                if (this.ReturnLetterTyped(Keyboard.GetState()) != "Back")
                                {
                                    text += this.ReturnLetterTyped(Keyboard.GetState());
                                }
                                else
                                {
                                    // Backspace rebuilds the string from every character but the
                                    // last. On an empty string the loop runs zero times and the
                                    // field stays empty.
                                    List<char> chars = text.ToList<char>();
                                    text = string.Empty;

                                    for (int i = 0; i < chars.Count() - 1; i++)
                                    {
                                        text += chars[i];
                                    }
                                }

                                // The edited copy goes back to whichever field typing selected.
                                if (this.typing == Typing.fileName)
                                {
                                    this.fileName = text;
                                }
                                else if (this.typing == Typing.filePath)
                                {
                                    this.filePath = text;
                                }
                            }
                        }
                    }

                    // Each menu key checks that it was up in oldState, so holding the key changes
                    // the screen only once.
                    if (this.gameState == GameState.menu)
                    {
                        if (Keyboard.GetState().IsKeyDown(Keys.P)
                            && this.oldState.IsKeyUp(Keys.P))
                        {
                            // The state must be gameplay before Initialize runs, or Initialize
                            // would skip building the round and the gameplay Update would index an
                            // empty character list.
                            this.gameState = GameState.gameplay;
                            this.Initialize();
                        }
                        else if (Keyboard.GetState().IsKeyDown(Keys.S)
                            && this.oldState.IsKeyUp(Keys.S))
                        {
                            // The save screen opens with no field active, so Enter starts cycling
                            // fields and O saves.
                            this.gameState = GameState.save;
                            this.typing = Typing.none;

                            // The placeholder the load screen writes when there are no saves is
                            // replaced, so it does not appear as the proposed save name.
                            if (this.fileName == "No Saved Files")
                            {
                                this.fileName = "Title";
                            }
                        }
                        else if (Keyboard.GetState().IsKeyDown(Keys.L)
                            && this.oldState.IsKeyUp(Keys.L))
                        {
                            // typing is reset so that letters pressed on the load screen act as
                            // commands instead of editing fileName.
                            this.gameState = GameState.load;
                            this.typing = Typing.none;
                        }
                        else if (Keyboard.GetState().IsKeyDown(Keys.O)
                            && this.oldState.IsKeyUp(Keys.O))
                        {
                            // typing is not reset here because the options branch sets it to none
                            // on every frame it runs.
                            this.gameState = GameState.options;
                        }
                    }
                    else if (this.gameState == GameState.save)
                    {
                        // Backspace leaves only when no field is active, because while typing the
                        // same key deletes a character instead.
                        if (this.typing == Typing.none && Keyboard.GetState().IsKeyDown(Keys.Back))
                        {
                            this.gameState = GameState.menu;
                        }

                        // Enter cycles the active field in the order fileName, filePath, none,
                        // then fileName again. The else-if chain moves only one step per press:
                        // starting from none, three presses go to name, then path, then back to
                        // none.
                        if (this.typing == Typing.fileName && Keyboard.GetState().IsKeyDown(Keys.Enter)
                            && this.oldState != Keyboard.GetState())
                        {
                            this.typing = Typing.filePath;
                        }
                        else if (this.typing == Typing.filePath && Keyboard.GetState().IsKeyDown(Keys.Enter)
                            && this.oldState != Keyboard.GetState())
                        {
                            this.typing = Typing.none;
                        }
                        else if (this.typing == Typing.none && Keyboard.GetState().IsKeyDown(Keys.Enter)
                            && this.oldState != Keyboard.GetState())
                        {
                            this.typing = Typing.fileName;
                        }

                        // O saves only when no field is active, since while typing O is a letter,
                        // and only while fewer than 8 saves are listed. With 8 saves the key does
                        // nothing.
                        if (this.typing == Typing.none &&
                            this.preferences.savedFiles.Count() < 8)
                        {
                            if (Keyboard.GetState().IsKeyDown(Keys.O) && this.oldState != Keyboard.GetState())
                            {
                                // The current path and name are handed to SavePreferences, and the
                                // screen returns to the menu at once.
                                this.preferences.SavePreferences(this.filePath, this.fileName);

                                this.gameState = GameState.menu;
                            }
                        }
                    }
                    else if (this.gameState == GameState.load)
                    {
                        // P switches between the presets list and the saved-files list. The
                        // selection resets to 0 so it cannot point past the end of the other list.
                        if (Keyboard.GetState().IsKeyDown(Keys.P) && this.oldState.IsKeyUp(Keys.P)
                            && this.typing == Typing.none)
                        {
                            if (!this.presets)
                            {
                                this.presets = true;
                            }
                            else
                            {
                                this.presets = false;
                            }

                            this.saveFileSelected = 0;
                        }

                        // files ends up referring to one of the preferences' own lists, not a
                        // copy, so a deletion through savedFiles is seen through files in the same
                        // frame.
                        List<string> files = new List<string>();

                        if (this.presets)
                        {
                            files = this.preferences.presets;
                        }
                        else
                        {
                            files = this.preferences.savedFiles;
                        }

                        // Backspace leaves at once while held, because the load screen never
                        // activates a field.
                        if (this.typing == Typing.none && Keyboard.GetState().IsKeyDown(Keys.Back))
                        {
                            this.gameState = GameState.menu;
                        }

                        if (this.typing == Typing.none)
                        {
                            // Enter loads the name copied into fileName from the selection at the
                            // end of the previous frame: a saved file through filePath, or a
                            // preset by name alone.
                            if (Keyboard.GetState().IsKeyDown(Keys.Enter) && this.oldState != Keyboard.GetState())
                            {
                                if (!this.presets)
                                {
                                    this.preferences.LoadPreferences(this.filePath, this.fileName);
                                }
                                else
                                {
                                    this.preferences.LoadPreset(this.fileName);
                                }

                                this.gameState = GameState.menu;
                            }

                            // K removes the selected entry from the saved-files list, never from
                            // presets, and only when the list is not empty. The selection then
                            // goes back to the top.
                            if (Keyboard.GetState().IsKeyDown(Keys.K) && this.oldState.IsKeyUp(Keys.K)
                                && !this.presets && this.preferences.savedFiles.Count() > 0)
                            {
                                this.preferences.savedFiles.RemoveAt(this.saveFileSelected);
                                this.saveFileSelected = 0;
                            }

                            // Up and Down wrap around the list. With 3 files, Up from 0 gives -1
                            // and wraps to 2, and Down from 2 gives 3 and wraps to 0.
                            if (Keyboard.GetState().IsKeyDown(Keys.Up) && this.oldState != Keyboard.GetState())
                            {
                                this.saveFileSelected--;

                                if (this.saveFileSelected < 0)
                                {
                                    this.saveFileSelected = files.Count() - 1;
                                }
                            }
                            else if (Keyboard.GetState().IsKeyDown(Keys.Down) && this.oldState != Keyboard.GetState())
                            {
                                this.saveFileSelected++;

                                if (this.saveFileSelected > files.Count() - 1)
                                {
                                    this.saveFileSelected = 0;
                                }
                            }
                        }

                        // The selected entry is copied into fileName every frame, so Draw and the
                        // next Enter both use it. When there are no saved files and presets are
                        // off, a placeholder name is shown instead.
                        if (this.preferences.savedFiles.Count() > 0 || this.presets)
                        {
                            this.fileName = files[this.saveFileSelected];
                        }
                        else
                        {
                            this.fileName = "No Saved Files";
                        }
                    }
                    else if (this.gameState == GameState.options)
                    {
                        // Clearing typing every frame keeps later frames' shared text block from
                        // typing R, Z, X, C or V into fileName while those keys are used here.
                        this.typing = Typing.none;

                        // R restores defaults through LoadDefault. The check is against any change
                        // of keyboard state, not just R's own edge, so another key changing while
                        // R is held fires it again.
                        if (Keyboard.GetState().IsKeyDown(Keys.R) && this.oldState != Keyboard.GetState())
                        {
                            this.preferences.LoadDefault();
                        }

                        if (Keyboard.GetState().IsKeyDown(Keys.Back))
                        {
                            // Leaving requires the three era percents to be non-negative and to
                            // sum to exactly 100, the listed values to be above zero and the two
                            // accuracies not to be negative. Firing speed and BodyDuration are
                            // not checked here. On failure the screen stays open and shows the
                            // error text.
                            if (this.preferences.ErasPercent[0] >= 0
                            && this.preferences.ErasPercent[1] >= 0
                            && this.preferences.ErasPercent[2] >= 0
                            && this.preferences.ErasPercent[0] + this.preferences.ErasPercent[1] + this.preferences.ErasPercent[2] == 100
                            && this.preferences.PlayerHealth > 0
                            && this.preferences.PlayerSpeed > 0
                            && this.preferences.TotalEnemies > 0
                            && this.preferences.EnemiesAtOnce > 0
                            && this.preferences.PlayerAccuracy >= 0
                            && this.preferences.EnemyAccuracy >= 0
                            && this.preferences.AncientHealth > 0
                            && this.preferences.ModernHealth > 0
                            && this.preferences.FutureHealth > 0
                            && this.preferences.AncientSpeed > 0
                            && this.preferences.ModernSpeed > 0
                            && this.preferences.FutureSpeed > 0)
                            {
                                // Leaving successfully clears the error flag, so the message is
                                // gone on the next visit.
                                this.gameState = GameState.menu;
                                this.error = false;
                            }
                            else
                            {
                                // The screen stays open and the flag remains set until a later
                                // Backspace passes the checks.
                                this.error = true;
                            }
                        }
                        
                        // The 18 options form a grid of three per row, matching Draw's layout.
                        // Left and Right move by 1, and Up and Down move by 3.
                        if (Keyboard.GetState().IsKeyDown(Keys.Left) && this.oldState.IsKeyUp(Keys.Left))
                        {
                            this.optionSelected--;
                        }

                        if (Keyboard.GetState().IsKeyDown(Keys.Right) && this.oldState.IsKeyUp(Keys.Right))
                        {
                            this.optionSelected++;
                        }

                        if (Keyboard.GetState().IsKeyDown(Keys.Up) && this.oldState.IsKeyUp(Keys.Up))
                        {
                            this.optionSelected -= 3;
                        }

                        if (Keyboard.GetState().IsKeyDown(Keys.Down) && this.oldState.IsKeyUp(Keys.Down))
                        {
                            this.optionSelected += 3;
                        }

                        // Wrapping is linear, not per column. From 16, Down gives 19 and wraps to
                        // 0; from 1, Up gives -2 and wraps to 17.
                        if (this.optionSelected > 17)
                        {
                            this.optionSelected = 0;
                        }

                        if (this.optionSelected < 0)
                        {
                            this.optionSelected = 17;
                        }

                        // Space adds and Enter subtracts, each acting once per press because its
                        // own previous state must have been up.
                        if ((Keyboard.GetState().IsKeyDown(Keys.Space) && this.oldState.IsKeyUp(Keys.Space))
                            || (Keyboard.GetState().IsKeyDown(Keys.Enter) && this.oldState.IsKeyUp(Keys.Enter)))
                        {
                            // Option 0 cycles the player type ancient, modern, future, ancient.
                            // Health is swapped between 100 and 200 only when it holds exactly one
                            // of those values, so future gets 200 and the others get 100 unless
                            // the player has set another number.
                            if (this.optionSelected == 0)
                            {
                                if (this.preferences.PlayerType == CharacterType.ancient)
                                {
                                    this.preferences.PlayerType = CharacterType.modern;

                                    if (this.preferences.PlayerHealth == 200)
                                    {
                                        this.preferences.PlayerHealth = 100;
                                    }
                                }
                                else if (this.preferences.PlayerType == CharacterType.modern)
                                {
                                    this.preferences.PlayerType = CharacterType.future;

                                    if (this.preferences.PlayerHealth == 100)
                                    {
                                        this.preferences.PlayerHealth = 200;
                                    }
                                }
                                else if (this.preferences.PlayerType == CharacterType.future)
                                {
                                    this.preferences.PlayerType = CharacterType.ancient;

                                    if (this.preferences.PlayerHealth == 200)
                                    {
                                        this.preferences.PlayerHealth = 100;
                                    }
                                }
                            }
                            else
                            {
                                // The step is 1 by default, and a held modifier picks another
                                // size: Z gives 10, X 50, C 100, V 1000, Shift 5. They are checked
                                // in that order, so Z with Shift gives 10. For example, Space with
                                // X adds 50.
                                int change = 1;

                                if (Keyboard.GetState().IsKeyDown(Keys.Z))
                                {
                                    change = 10;
                                }
                                else if (Keyboard.GetState().IsKeyDown(Keys.X))
                                {
                                    change = 50;
                                }
                                else if (Keyboard.GetState().IsKeyDown(Keys.C))
                                {
                                    change = 100;
                                }
                                else if (Keyboard.GetState().IsKeyDown(Keys.V))
                                {
                                    change = 1000;
                                }
                                else if (Keyboard.GetState().IsKeyDown(Keys.LeftShift) || Keyboard.GetState().IsKeyDown(Keys.RightShift))
                                {
                                    change = 5;
                                }

                                // Enter held makes the step negative, so Enter with C subtracts
                                // 100. Enter with Space also subtracts, since this test does not
                                // look at Space.
                                if (Keyboard.GetState().IsKeyDown(Keys.Enter))
                                {
                                    change = -change;
                                }

                                // The option indices map to preferences in the same order Draw
                                // lays them out, row by row.
                                if (this.optionSelected == 1)
                                {
                                    this.preferences.TotalEnemies += change;
                                }
                                else if (this.optionSelected == 2)
                                {
                                    this.preferences.EnemiesAtOnce += change;
                                }
                                else if (this.optionSelected == 3)
                                {
                                    // An era percent may rise only while the three percents sum to
                                    // less than 100. The sum is checked before the add, so from 95
                                    // a step of 10 reaches 105, which the leave check then rejects
                                    // until it is lowered. Decreases are always accepted, and
                                    // negative values are also caught on leave.
                                    if ((change > 0
                                         && this.preferences.ErasPercent[0] + this.preferences.ErasPercent[1]
                                         + this.preferences.ErasPercent[2] < 100) || change < 0)
                                    {
                                        this.preferences.ErasPercent[0] += change;
                                    }
                                }
                                else if (this.optionSelected == 4)
                                {
                                    if ((change > 0
                                             && this.preferences.ErasPercent[0] + this.preferences.ErasPercent[1]
                                             + this.preferences.ErasPercent[2] < 100) || change < 0)
                                    {
                                        this.preferences.ErasPercent[1] += change;
                                    }
                                }
                                else if (this.optionSelected == 5)
                                {
                                    if ((change > 0
                                             && this.preferences.ErasPercent[0] + this.preferences.ErasPercent[1]
                                             + this.preferences.ErasPercent[2] < 100) || change < 0)
                                    {
                                        this.preferences.ErasPercent[2] += change;
                                    }
                                }
                                else if (this.optionSelected == 6)
                                {
                                    // This and the remaining options take any step without a range
                                    // check here; only the leave check limits them, and firing
                                    // speed and body duration are not checked there either.
                                    this.preferences.PlayerHealth += change;
                                }
                                else if (this.optionSelected == 7)
                                {
                                    this.preferences.PlayerSpeed += change;
                                }
                                else if (this.optionSelected == 8)
                                {
                                    this.preferences.PlayerFiringSpeed += change;
                                }
                                else if (this.optionSelected == 9)
                                {
                                    this.preferences.PlayerAccuracy += change;
                                }
                                else if (this.optionSelected == 10)
                                {
                                    this.preferences.EnemyAccuracy += change;
                                }
                                else if (this.optionSelected == 11)
                                {
                                    this.preferences.BodyDuration += change;
                                }
                                else if (this.optionSelected == 12)
                                {
                                    this.preferences.AncientSpeed += change;
                                }
                                else if (this.optionSelected == 13)
                                {
                                    this.preferences.ModernSpeed += change;
                                }
                                else if (this.optionSelected == 14)
                                {
                                    this.preferences.FutureSpeed += change;
                                }
                                else if (this.optionSelected == 15)
                                {
                                    this.preferences.AncientHealth += change;
                                }
                                else if (this.optionSelected == 16)
                                {
                                    this.preferences.ModernHealth += change;
                                }
                                else if (this.optionSelected == 17)
                                {
                                    this.preferences.FutureHealth += change;
                                }
                            }
                        }

                        // Copying every frame keeps the game's spawn fields in step with the
                        // edits. eraPercent ends up as the same array object as the preferences'
                        // percents, not a copy.
                        this.AssignPreferences(this.preferences);
                    }
                }
                else if (this.gameState == GameState.gameplay)
                {
                    // intermissionTime is a countdown while positive. Reaching zero either starts
                    // spawning or ends the round, and the value -50 marks the spawning phase,
                    // during which no counting happens.
                    if (this.intermissionTime > 0)
                    {
                        this.intermissionTime--;
                    }

                    if (this.intermissionTime == 0)
                    {
                        // The first time zero is reached after Initialize, spawn is false and
                        // spawning begins. The next time, after the end-of-round countdown of 200,
                        // spawn is true and the game returns to the menu.
                        if (!this.spawn)
                        {
                            this.spawn = true;

                            // Each era's quota is its percent of the total, truncated. With 10
                            // enemies and 33, 33, 34 percent, the quotas are 3, 3 and 3 (3.3, 3.3
                            // and 3.4 truncated).
                            this.erasLeft[0] = (int)((this.eraPercent[0] / 100f) * this.totalEnemies);
                            this.erasLeft[1] = (int)((this.eraPercent[1] / 100f) * this.totalEnemies);
                            this.erasLeft[2] = (int)((this.eraPercent[2] / 100f) * this.totalEnemies);

                            // -50 stops the countdown, which only runs while positive, and
                            // satisfies the end-of-round test below, which requires -50 or less.
                            this.intermissionTime = -50;
                        }
                        else
                        {
                            this.gameState = GameState.menu;
                        }
                    }

                    // Backspace abandons the round. Its state is left in place and is rebuilt by
                    // Initialize the next time P is pressed on the menu.
                    if (Keyboard.GetState().IsKeyDown(Keys.Back))
                    {
                        this.gameState = GameState.menu;
                    }

                    // count is the number of enemies still counted as present: every living one,
                    // plus each dead one whose BodyDuration minus its wait is at most 90. For
                    // example, with BodyDuration 300, a wait of 250 gives 50 and is counted, while
                    // a wait of 100 gives 200 and is not.
                    int count = 0;

                    for (int i = 0; i < this.characterList.Count(); i++)
                    {
                        if (this.characterList[i].isAI)
                        {
                            int health = 0, wait = 0;

                            // health and wait live on the concrete classes, so each character is
                            // matched by characterType and cast with as before they are read.
                            if (this.characterList[i].characterType == CharacterType.ancient)
                            {
                                AncientCharacter iChar = this.characterList[i] as AncientCharacter;
                                health = iChar.health;
                                wait = this.preferences.BodyDuration - iChar.wait;
                            }

                            if (this.characterList[i].characterType == CharacterType.modern)
                            {
                                ModernCharacter iChar = this.characterList[i] as ModernCharacter;
                                health = iChar.health;
                                wait = this.preferences.BodyDuration - iChar.wait;
                            }

                            if (this.characterList[i].characterType == CharacterType.future)
                            {
                                FutureCharacter iChar = this.characterList[i] as FutureCharacter;
                                health = iChar.health;
                                wait = this.preferences.BodyDuration - iChar.wait;
                            }
                            
                            if (health > 0 || (health <= 0 && wait <= 90))
                            {
                                count++;
                            }
                        }
                    }

                    // At most one enemy is added per frame, and only once spawning has started,
                    // while fewer than atAnyTime enemies are counted and the round still owes
                    // spawns.
                    if (this.spawn && count < this.atAnyTime && this.enemiesLeft > 0)
                    {
                        // Only positive quotas are summed, giving the range the random pick is
                        // drawn from.
                        int totalAvailable = 0;

                        if (this.erasLeft[0] > 0)
                        {
                            totalAvailable += this.erasLeft[0];
                        }

                        if (this.erasLeft[1] > 0)
                        {
                            totalAvailable += this.erasLeft[1];
                        }

                        if (this.erasLeft[2] > 0)
                        {
                            totalAvailable += this.erasLeft[2];
                        }

                        Random random = new Random();
                        // Next(totalAvailable) returns a value from 0 to totalAvailable - 1, so
                        // each era's chance follows its share of the quotas. If all quotas are
                        // zero, Next(0) returns 0, no branch below matches, and no enemy is added,
                        // but enemiesLeft still drops by one.
                        int randomNumber = random.Next(totalAvailable);

                        // The ranges are laid out in order: ancient takes the first erasLeft[0]
                        // values, modern the next erasLeft[1], and future the rest. The extra
                        // clauses shift the ranges down when an earlier era's quota is zero. With
                        // quotas 3, 0 and 5, values 0 to 2 give ancient and 3 to 7 give future.
                        if (this.erasLeft[0] > 0 && randomNumber >= 0 && randomNumber < this.erasLeft[0])
                        {
                            this.characterList.Add(new AncientCharacter(this, true));
                        }
                        else if ((this.erasLeft[0] > 0 && this.erasLeft[1] > 0 && randomNumber >= this.erasLeft[0]
                            && randomNumber < this.erasLeft[0] + this.erasLeft[1])
                            || (this.erasLeft[0] <= 0 && this.erasLeft[1] > 0 && randomNumber < this.erasLeft[1]))
                        {
                            this.characterList.Add(new ModernCharacter(this, true));
                        }
                        else if ((this.erasLeft[0] > 0 && this.erasLeft[1] > 0 && this.erasLeft[2] > 0
                            && randomNumber >= this.erasLeft[0] + this.erasLeft[1])
                            || (this.erasLeft[0] > 0 && this.erasLeft[1] <= 0 && this.erasLeft[2] > 0
                            && randomNumber >= this.erasLeft[0])
                            || (this.erasLeft[0] <= 0 && this.erasLeft[1] > 0 && this.erasLeft[2] > 0
                            && randomNumber >= this.erasLeft[1])
                            || (this.erasLeft[0] <= 0 && this.erasLeft[1] <= 0 && this.erasLeft[2] > 0 && randomNumber >= 0))
                        {
                            this.characterList.Add(new FutureCharacter(this, true));
                        }

                        // One spawn is charged per pass through this block, whichever era was
                        // picked.
                        this.enemiesLeft--;
                    }

                    // The round ends once nothing is owed, nothing is counted and spawning has
                    // begun. A 200-update countdown follows, and when it reaches zero the
                    // intermission logic above sends the game to the menu.
                    if (this.enemiesLeft <= 0 && count <= 0 && this.intermissionTime <= -50)
                    {
                        this.intermissionTime = 200;
                    }

                    // The player's index is looked up again every frame because additions and
                    // removals can change the list.
                    for (int i = 0; i < this.characterList.Count(); i++)
                    {
                        if (!this.characterList[i].isAI)
                        {
                            this.playerIndex = i;
                            break;
                        }
                    }

                    // Any value the player's Update leaves in playerMovement this frame is
                    // subtracted from every other character's position below, so the vector is
                    // zeroed first to stop last frame's value from being applied twice.
                    this.playerMovement = new Vector2(0, 0);

                    // The player is updated before everyone else so its movement for this frame is
                    // known when the others are shifted.
                    this.characterList[this.playerIndex].Update();
            
                    for (int i = 0; i < this.characterList.Count; i++)
                    {
                        if (i != this.playerIndex)
                        {
                            this.characterList[i].Update();

                            // Future characters also have locationCircled shifted, so both of
                            // their positions move together with the scroll.
                            if (this.characterList[i].characterType == CharacterType.ancient)
                            {
                                AncientCharacter character = this.characterList[i] as AncientCharacter;
                                character.location -= this.playerMovement;
                            }
                            else if (this.characterList[i].characterType == CharacterType.modern)
                            {
                                ModernCharacter character = this.characterList[i] as ModernCharacter;
                                character.location -= this.playerMovement;
                            }
                            else if (this.characterList[i].characterType == CharacterType.future)
                            {
                                FutureCharacter character = this.characterList[i] as FutureCharacter;
                                character.location -= this.playerMovement;
                                character.locationCircled -= this.playerMovement;
                            }
                        }
                    }

                    // Characters flagged with remove are taken out of the list, but the player's
                    // index is never removed even when flagged.
                    for (int i = 0; i < this.characterList.Count(); i++)
                    {
                        if (this.characterList[i].characterType == CharacterType.ancient)
                        {
                            AncientCharacter character = this.characterList[i] as AncientCharacter;

                            if (character.remove && i != this.playerIndex)
                            {
                                this.characterList.RemoveAt(i);
                            }
                        }
                        else if (this.characterList[i].characterType == CharacterType.modern)
                        {
                            ModernCharacter character = this.characterList[i] as ModernCharacter;

                            if (character.remove && i != this.playerIndex)
                            {
                                this.characterList.RemoveAt(i);
                            }
                        }
                        else if (this.characterList[i].characterType == CharacterType.future)
                        {
                            FutureCharacter character = this.characterList[i] as FutureCharacter;

                            if (character.remove && i != this.playerIndex)
                            {
                                this.characterList.RemoveAt(i);
                            }
                        }
                    }

                    // The background is updated after the characters, with the game passed in.
                    this.background.Update(this);
                }
            }
            else
            {
                // First-run path typing uses the same change-gated key reading and backspace
                // trimming as the other screens, with no length limit.
                if (this.ReturnLetterTyped(Keyboard.GetState()) != " " && this.oldState != Keyboard.GetState())
                {
                    if (this.ReturnLetterTyped(Keyboard.GetState()) != "Back")
                    {
                        this.filePath += this.ReturnLetterTyped(Keyboard.GetState());
                    }
                    else
                    {
                        List<char> chars = this.filePath.ToList<char>();
                        this.filePath = string.Empty;

                        for (int i = 0; i < chars.Count() - 1; i++)
                        {
                            this.filePath += chars[i];
                        }
                    }
                }

                // Tab skips the search for saves, and Enter accepts the typed path. Either one
                // lets Initialize create Preferences and clear firstTime, so from the next frame
                // Update takes the main branch and Draw shows the menu.
                if (Keyboard.GetState().IsKeyDown(Keys.Tab))
                {
                    this.searchForSaves = false;
                    this.Initialize();
                }

                if (Keyboard.GetState().IsKeyDown(Keys.Enter))
                {
                    this.gotFilePath = true;
                    this.Initialize();
                }
            }

            // oldState is stored last so that every edge check in the next frame compares against
            // this frame's keys.
            this.oldState = Keyboard.GetState();
            base.Update(gameTime);
        }

        /// <summary>
        /// This function checks to see if a letter was typed.
        /// </summary>
        /// <param name="state">The keyboard state.</param>
        /// <returns>A string of the letter if a letter was typed.</returns>
        private string ReturnLetterTyped(KeyboardState state)
        {
            // Either Shift key switches letters to upper case and the minus key to an underscore.
            bool shift = false;

            if (state.IsKeyDown(Keys.LeftShift) || state.IsKeyDown(Keys.RightShift))
            {
                shift = true;
            }
            
            string letter = string.Empty;
            // The first match wins and only one character is returned per call. Shifted letters
            // are tested before plain ones, and letters in A to Z order, so with A and B held the
            // result is A or a.
            if (state.IsKeyDown(Keys.A) && shift)
            {
                letter = "A";
            }
            else if (state.IsKeyDown(Keys.B) && shift)
            {
                letter = "B";
            }
            else if (state.IsKeyDown(Keys.C) && shift)
            {
                letter = "C";
            }
            else if (state.IsKeyDown(Keys.D) && shift)
            {
                letter = "D";
            }
            else if (state.IsKeyDown(Keys.E) && shift)
            {
                letter = "E";
            }
            else if (state.IsKeyDown(Keys.F) && shift)
            {
                letter = "F";
            }
            else if (state.IsKeyDown(Keys.G) && shift)
            {
                letter = "G";
            }
            else if (state.IsKeyDown(Keys.H) && shift)
            {
                letter = "H";
            }
            else if (state.IsKeyDown(Keys.I) && shift)
            {
                letter = "I";
            }
            else if (state.IsKeyDown(Keys.J) && shift)
            {
                letter = "J";
            }
            else if (state.IsKeyDown(Keys.K) && shift)
            {
                letter = "K";
            }
            else if (state.IsKeyDown(Keys.L) && shift)
            {
                letter = "L";
            }
            else if (state.IsKeyDown(Keys.M) && shift)
            {
                letter = "M";
            }
            else if (state.IsKeyDown(Keys.N) && shift)
            {
                letter = "N";
            }
            else if (state.IsKeyDown(Keys.O) && shift)
            {
                letter = "O";
            }
            else if (state.IsKeyDown(Keys.P) && shift)
            {
                letter = "P";
            }
            else if (state.IsKeyDown(Keys.Q) && shift)
            {
                letter = "Q";
            }
            else if (state.IsKeyDown(Keys.R) && shift)
            {
                letter = "R";
            }
            else if (state.IsKeyDown(Keys.S) && shift)
            {
                letter = "S";
            }
            else if (state.IsKeyDown(Keys.T) && shift)
            {
                letter = "T";
            }
            else if (state.IsKeyDown(Keys.U) && shift)
            {
                letter = "U";
            }
            else if (state.IsKeyDown(Keys.V) && shift)
            {
                letter = "V";
            }
            else if (state.IsKeyDown(Keys.W) && shift)
            {
                letter = "W";
            }
            else if (state.IsKeyDown(Keys.X) && shift)
            {
                letter = "X";
            }
            else if (state.IsKeyDown(Keys.Y) && shift)
            {
                letter = "Y";
            }
            else if (state.IsKeyDown(Keys.Z) && shift)
            {
                letter = "Z";
            }
            else if (state.IsKeyDown(Keys.A))
            {
                letter = "a";
            }
            else if (state.IsKeyDown(Keys.B))
            {
                letter = "b";
            }
            else if (state.IsKeyDown(Keys.C))
            {
                letter = "c";
            }
            else if (state.IsKeyDown(Keys.D))
            {
                letter = "d";
            }
            else if (state.IsKeyDown(Keys.E))
            {
                letter = "e";
            }
            else if (state.IsKeyDown(Keys.F))
            {
                letter = "f";
            }
            else if (state.IsKeyDown(Keys.G))
            {
                letter = "g";
            }
            else if (state.IsKeyDown(Keys.H))
            {
                letter = "h";
            }
            else if (state.IsKeyDown(Keys.I))
            {
                letter = "i";
            }
            else if (state.IsKeyDown(Keys.J))
            {
                letter = "j";
            }
            else if (state.IsKeyDown(Keys.K))
            {
                letter = "k";
            }
            else if (state.IsKeyDown(Keys.L))
            {
                letter = "l";
            }
            else if (state.IsKeyDown(Keys.M))
            {
                letter = "m";
            }
            else if (state.IsKeyDown(Keys.N))
            {
                letter = "n";
            }
            else if (state.IsKeyDown(Keys.O))
            {
                letter = "o";
            }
            else if (state.IsKeyDown(Keys.P))
            {
                letter = "p";
            }
            else if (state.IsKeyDown(Keys.Q))
            {
                letter = "q";
            }
            else if (state.IsKeyDown(Keys.R))
            {
                letter = "r";
            }
            else if (state.IsKeyDown(Keys.S))
            {
                letter = "s";
            }
            else if (state.IsKeyDown(Keys.T))
            {
                letter = "t";
            }
            else if (state.IsKeyDown(Keys.U))
            {
                letter = "u";
            }
            else if (state.IsKeyDown(Keys.V))
            {
                letter = "v";
            }
            else if (state.IsKeyDown(Keys.W))
            {
                letter = "w";
            }
            else if (state.IsKeyDown(Keys.X))
            {
                letter = "x";
            }
            else if (state.IsKeyDown(Keys.Y))
            {
                letter = "y";
            }
            else if (state.IsKeyDown(Keys.Z))
            {
                letter = "z";
            }
            else if (state.IsKeyDown(Keys.NumPad0) || state.IsKeyDown(Keys.D0))
            {
                letter = "0";
            }
            else if (state.IsKeyDown(Keys.NumPad1) || state.IsKeyDown(Keys.D1))
            {
                letter = "1";
            }
            else if (state.IsKeyDown(Keys.NumPad2) || state.IsKeyDown(Keys.D2))
            {
                letter = "2";
            }
            else if (state.IsKeyDown(Keys.NumPad3) || state.IsKeyDown(Keys.D3))
            {
                letter = "3";
            }
            else if (state.IsKeyDown(Keys.NumPad4) || state.IsKeyDown(Keys.D4))
            {
                letter = "4";
            }
            else if (state.IsKeyDown(Keys.NumPad5) || state.IsKeyDown(Keys.D5))
            {
                letter = "5";
            }
            else if (state.IsKeyDown(Keys.NumPad6) || state.IsKeyDown(Keys.D6))
            {
                letter = "6";
            }
            else if (state.IsKeyDown(Keys.NumPad7) || state.IsKeyDown(Keys.D7))
            {
                letter = "7";
            }
            else if (state.IsKeyDown(Keys.NumPad8) || state.IsKeyDown(Keys.D8))
            {
                letter = "8";
            }
            else if (state.IsKeyDown(Keys.NumPad9) || state.IsKeyDown(Keys.D9))
            {
                letter = "9";
            }
            else if (state.IsKeyDown(Keys.OemQuestion))
            {
                letter = "/";
            }
            else if (state.IsKeyDown(Keys.OemSemicolon))
            {
                letter = ":";
            }
            else if (state.IsKeyDown(Keys.Back))
            {
                // "Back" is a marker word, not text. Callers compare against it to delete a
                // character, and it is tested before the minus key.
                letter = "Back";
            }
            else if (state.IsKeyDown(Keys.OemMinus) && shift)
            {
                letter = "_";
            }
            else if (state.IsKeyDown(Keys.OemMinus))
            {
                letter = "-";
            }
            else
            {
                // A single space means that no handled key is down, which is why callers test
                // against " " and why a space can never be typed.
                letter = " ";
            }
            
            return letter;
        }

        /// <summary>
        /// Assigns options to the game.
        /// </summary>
        /// <param name="preference">The preferences to draw from.</param>
        public void AssignPreferences(Preferences preference)
        {
            // eraPercent is assigned the preferences' own array, so later edits to ErasPercent
            // show through it without another call.
            this.eraPercent = preference.ErasPercent;
            this.playerType = preference.PlayerType;
            // totalEnemies and atAnyTime feed the next round: totalEnemies seeds enemiesLeft in
            // Initialize, and atAnyTime caps how many enemies may be counted before another
            // spawns.
            this.totalEnemies = preference.TotalEnemies;
            this.atAnyTime = preference.EnemiesAtOnce;
        }

        /// <summary>
        /// This method returns a random location.
        /// </summary>
        /// <returns>A random location around the screen.</returns>
        public Vector2 GetRandomLocation()
        {
            // The result lies on a band up to 75 pixels outside the visible area. Y is drawn from
            // -75 to H + 74. If Y is off screen, X can be anywhere from -75 to W + 74; otherwise X
            // is pinned to one side.
            Vector2 loc = new Vector2(0, 0);

            // With a height of 750, Next(900) returns 0 to 899. A draw of 20 gives Y = -55, which
            // is above the screen, and a draw of 400 gives Y = 325, which is on screen.
            int randomNumber = this.randomNumbers[0].Next(this.graphics.PreferredBackBufferHeight + 150);
            loc.Y = randomNumber - 75;

            // Y values of 0 and exactly the height count as on screen, so those points go to a
            // side edge.
            if (loc.Y < 0 || loc.Y > this.graphics.PreferredBackBufferHeight)
            {
                randomNumber = this.randomNumbers[1].Next(this.graphics.PreferredBackBufferWidth + 150);

                loc.X = randomNumber - 75;
            }
            else
            {
                // A coin toss between 0 and 1 picks the left side at -75 or the right side at
                // width + 75, which is 975 for a width of 900.
                randomNumber = this.randomNumbers[1].Next(2);

                if (randomNumber == 0)
                {
                    loc.X = -75;
                }
                else
                {
                    loc.X = this.graphics.PreferredBackBufferWidth + 75;
                }
            }

            return loc;
        }

        /// <summary>
        /// This is the draw function.
        /// </summary>
        /// <param name="gameTime">Contains the game time since the last draw.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The screen is cleared to white every frame before any state is drawn.
            this.GraphicsDevice.Clear(Color.White);

            // The path prompt is drawn until the first-run question is answered, matching Update's
            // branching.
            if (!this.firstTime)
            {
                if (this.gameState == GameState.gameplay)
                {
                    // Gameplay drawing is left to the renderer, which receives the characters and
                    // grass positions. The health display is given the character at playerIndex,
                    // which Initialize and Update keep pointing at the non-AI character.
                    this.renderer.Draw(this.spriteBatch, this.characterList, this.background.grassLocations, this);
                    this.renderer.DrawHealth(this.spriteBatch, this, this.playerType, this.characterList[this.playerIndex]);
                }
                else if (this.gameState == GameState.menu)
                {
                    // Each menu, save, load and options screen wraps its strings in a single Begin
                    // and End pair.
                    this.spriteBatch.Begin();

                    // Fonts are requested from Content every frame. The content manager returns
                    // the already loaded asset after the first load.
                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("TitleText"),
                        "Constant Through the Ages",
                        new Vector2(50, 90),
                        Color.Black);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                        "  Press P to play a game\n\n\n" + 
                        "Press S for the Save screen\n\n\n" +
                        "Press L for the Load screen\n\n\n" +
                        "Press O for Options screen\n\n\n       Press Q to quit",
                        new Vector2(330, 270),
                        Color.Black);

                    // The small footer lists the music tracks played by Update along with their
                    // license notice.
                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("SmallText"),
                        "\"Anamalie\", \"Son Of A Rocket\", \"Finding the Balance\", \"Secrets of the Schoolyard\", Kevin MacLeod (incompetech.com), licensed under Creative \n" +
                        "Commons: By Attribution 3.0, http://creativecommons.org/licenses/by/3.0/",
                        new Vector2(5, 715),
                        Color.Black);

                    this.spriteBatch.End();
                }
                else if (this.gameState == GameState.save || this.gameState == GameState.load)
                {
                    // The field being typed is the one drawn in crimson.
                    Color nameColor = Color.Black;
                    Color pathColor = Color.Black;

                    if (this.typing == Typing.fileName)
                    {
                        nameColor = Color.Crimson;
                    }
                    else if (this.typing == Typing.filePath)
                    {
                        pathColor = Color.Crimson;
                    }

                    this.spriteBatch.Begin();

                    // Both the save and load screens show the name and path fields. On the load
                    // screen the name is the selection that Update copied in.
                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                        "Name of Save: " + this.fileName,
                        new Vector2(100, 320),
                        nameColor);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "File Path: " + this.filePath,
                         new Vector2(100, 370),
                         pathColor);

                    // Only the instruction line differs between the two screens, and the load
                    // screen adds the list of entries.
                    if (this.gameState == GameState.save)
                    {
                        this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Press O to save and Enter to scroll through options. Backspace to return to menu.",
                         new Vector2(100, 270),
                         Color.Black);
                    }
                    else if (this.gameState == GameState.load)
                    {
                        this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Press Enter to load the selected save and K to delete it. Press P to load presets and again to go back.\nUp and Down arrow keys to navigate and backspace to return to menu.",
                         new Vector2(10, 10),
                         Color.Black);

                        // The list is chosen the same way as in Update, so the highlighted row
                        // matches the entry Enter would load.
                        List<string> files = new List<string>();

                        if (this.presets)
                        {
                            files = this.preferences.presets;
                        }
                        else
                        {
                            files = this.preferences.savedFiles;
                        }

                        // Rows are 30 pixels apart starting at y 80, and the selected row is drawn
                        // in crimson. With eight saves, the last row sits at y 290, just above the
                        // name line at 320.
                        for (int i = 0; i < files.Count(); i++)
                        {
                            Color rowColor = Color.Black;

                            if (this.saveFileSelected == i)
                            {
                                rowColor = Color.Crimson;
                            }

                            this.spriteBatch.DrawString
                                (this.Content.Load<SpriteFont>("RegularText"),
                                 files[i],
                                 new Vector2(10, 80 + (30 * i)),
                                 rowColor);
                        }
                    }

                    this.spriteBatch.End();
                }
                else if (this.gameState == GameState.options)
                {
                    // One color is built per option index 0 to 17, the same range Update wraps
                    // optionSelected to, and only the selected index is crimson.
                    List<Color> assignColors = new List<Color>();

                    for (int i = 0; i < 18; i++)
                    {
                        if (this.optionSelected == i)
                        {
                            assignColors.Add(Color.Crimson);
                        }
                        else
                        {
                            assignColors.Add(Color.Black);
                        }
                    }

                    this.spriteBatch.Begin();

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Use the arrow keys to navigate, press space to add value, enter to remove value, and hold shift for\neither one and then Z-X-C-V for larger change. Press R to set options to the default.\nBackspace to return to menu.",
                         new Vector2(20, 20),
                         Color.Black);

                    // The labels form six rows of three, at y 155, 250, 345, 440, 535 and 630,
                    // matching the plus or minus 3 vertical navigation. Index 4, for example, is
                    // the middle entry of the row at 250.
                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Player Type\n  " + (this.preferences.PlayerType),
                         new Vector2(75, 155),
                         assignColors[0]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Total Enemies\n     " + (this.preferences.TotalEnemies),
                         new Vector2(385, 155),
                         assignColors[1]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Maximum Enemies on Screen\n                " + (this.preferences.EnemiesAtOnce),
                         new Vector2(610, 155),
                         assignColors[2]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Percent of Enemies Ancient\n               " + (this.preferences.ErasPercent[0]),
                         new Vector2(20, 250),
                         assignColors[3]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Percent of Enemies Modern\n                " + (this.preferences.ErasPercent[1]),
                         new Vector2(340, 250),
                         assignColors[4]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Percent of Enemies Future\n                " + (this.preferences.ErasPercent[2]),
                         new Vector2(640, 250),
                         assignColors[5]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Player Health\n      " + (this.preferences.PlayerHealth),
                         new Vector2(70, 345),
                         assignColors[6]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Player Speed\n        " + (this.preferences.PlayerSpeed),
                         new Vector2(390, 345),
                         assignColors[7]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Player Firing Speed\n            " + (this.preferences.PlayerFiringSpeed),
                         new Vector2(670, 345),
                         assignColors[8]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Player Shooting Accuracy\n               " + (this.preferences.PlayerAccuracy),
                         new Vector2(20, 440),
                         assignColors[9]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Modern Enemy Accuracy\n              " + (this.preferences.EnemyAccuracy),
                         new Vector2(360, 440),
                         assignColors[10]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Corpse Remaining Duration\n               " + (this.preferences.BodyDuration),
                         new Vector2(625, 440),
                         assignColors[11]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Ancient Speed\n      " + (this.preferences.AncientSpeed),
                         new Vector2(70, 535),
                         assignColors[12]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Modern Speed\n        " + (this.preferences.ModernSpeed),
                         new Vector2(390, 535),
                         assignColors[13]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Future Speed\n          " + (this.preferences.FutureSpeed),
                         new Vector2(680, 535),
                         assignColors[14]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Ancient Health\n      " + (this.preferences.AncientHealth),
                         new Vector2(70, 630),
                         assignColors[15]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Modern Health\n        " + (this.preferences.ModernHealth),
                         new Vector2(390, 630),
                         assignColors[16]);

                    this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "Future Health\n          " + (this.preferences.FutureHealth),
                         new Vector2(680, 630),
                         assignColors[17]);

                    // The error line stays visible while the flag is set, that is, from a rejected
                    // Backspace until a successful one.
                    if (this.error)
                    {
                        this.spriteBatch.DrawString
                            (this.Content.Load<SpriteFont>("RegularText"),
                            "An error has occurred - please make sure that all options are greater than zero and that the percent \nof enemies adds to 100 or is not negative.",
                            new Vector2(20, 690),
                            Color.Crimson);
                    }

                    this.spriteBatch.End();
                }
            }
            else
            {
                // The prompt shows filePath as it is typed. Enter accepts it and Tab skips the
                // search.
                this.spriteBatch.Begin();

                this.spriteBatch.DrawString
                        (this.Content.Load<SpriteFont>("RegularText"),
                         "If you want to search for previously saved files, please input the path to your desired location:\n\nExample: C:/Users/(User)/Desktop\n\n" + this.filePath + "\n\nPress Enter to continue, or, if you do not want to give the file path, press Tab.",
                         new Vector2(10, 240),
                         Color.Black);

                this.spriteBatch.End();
            }

            // The base call runs last, after this frame's own drawing.
            base.Draw(gameTime);
        }
    }
}
