/*
 * Holds the game's tunable settings (player type, era split, enemy counts, accuracy, firing speed,
 * speeds and health values) and moves them between memory, text files and the game. The
 * constructor applies the defaults, fills the fixed preset name list and reads the index of saved
 * names from the game's own file path. SavePreferences writes the 18 values one per line in a
 * fixed order, and LoadPreferences reads them back by the same line positions, so the two must
 * change together. LoadDefault, LoadPreset and a successful LoadPreferences all finish by handing
 * this object to mainGame.AssignPreferences.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Constant_Through_the_Ages
{
    public class Preferences
    {
        /// <summary>
        /// Supplies filePath for the SavedFiles.txt index and receives every applied set of values
        /// through AssignPreferences.
        /// </summary>
        Game1 mainGame;

        public CharacterType PlayerType;

        public int TotalEnemies;
        public int EnemiesAtOnce;

        public int PlayerAccuracy;
        public int PlayerFiringSpeed;
        public int PlayerHealth;
        public float PlayerSpeed;

        public float AncientSpeed;
        public float ModernSpeed;
        public float FutureSpeed;

        public float AncientHealth;
        public float ModernHealth;
        public float FutureHealth;

        public int EnemyAccuracy;
        public int BodyDuration;

        public int[] ErasPercent = new int[3];

        /// <summary>
        /// Names without the ".txt" extension, kept in step with SavedFiles.txt so saved sets can
        /// be listed for loading.
        /// </summary>
        public List<string> savedFiles = new List<string>();
        /// <summary>
        /// Each name must match a string test in LoadPreset exactly, or choosing it changes no
        /// values.
        /// </summary>
        public List<string> presets = new List<string>();

        public Preferences(Game1 game)
        {
            // Must be set before LoadDefault runs, because LoadDefault calls
            // mainGame.AssignPreferences.
            mainGame = game;

            //Call the function to load the default values into the preferences
            LoadDefault();

            //Amend the presets to add more presets
            presets.Clear();
            presets.Add("FastPaced_Easy");
            presets.Add("InstaDeath_Medium");
            presets.Add("AncientWarrior_Challenge");
            presets.Add("FutureWarrior_Easy");
            presets.Add("AncientWarrior_Challenge2");
            presets.Add("Attack_of_the_Sentinels");

            // Any failure, such as no index file yet, is swallowed and leaves savedFiles empty.
            try
            {
                //Load the txt files saved
                string[] lines = System.IO.File.ReadAllLines(mainGame.filePath + "/SavedFiles.txt");
                //Assign the txt files to the game variables
                for (int i = 0; i < lines.Count(); i++)
                {
                    // Lines are taken as they are, so blank lines or repeated names in the file
                    // also become entries.
                    savedFiles.Add(lines[i]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves the preferences into a selected txt file inside selected location
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="preferenceName"></param>
        public void SavePreferences(string filePath, string preferenceName)
        {

            // The position of each value in this list is the line number LoadPreferences reads it
            // from, so new values go at the end of both methods.
            List<string> preferenceList = new List<string>();

            // Convert.ToString on the enum writes its member name, such as "ancient", which is the
            // text LoadPreferences compares against.
            preferenceList.Add(Convert.ToString(PlayerType));
            preferenceList.Add(Convert.ToString(ErasPercent[0]));
            preferenceList.Add(Convert.ToString(ErasPercent[1]));
            preferenceList.Add(Convert.ToString(ErasPercent[2]));
            preferenceList.Add(Convert.ToString(TotalEnemies));
            preferenceList.Add(Convert.ToString(EnemiesAtOnce));
            preferenceList.Add(Convert.ToString(PlayerAccuracy));
            preferenceList.Add(Convert.ToString(PlayerFiringSpeed));
            preferenceList.Add(Convert.ToString(PlayerHealth));
            preferenceList.Add(Convert.ToString(PlayerSpeed));
            preferenceList.Add(Convert.ToString(AncientSpeed));
            preferenceList.Add(Convert.ToString(ModernSpeed));
            preferenceList.Add(Convert.ToString(FutureSpeed));
            preferenceList.Add(Convert.ToString(AncientHealth));
            preferenceList.Add(Convert.ToString(ModernHealth));
            preferenceList.Add(Convert.ToString(FutureHealth));
            preferenceList.Add(Convert.ToString(EnemyAccuracy));
            preferenceList.Add(Convert.ToString(BodyDuration));

            try
            {
                // WriteAllLines replaces any file of the same name, so saving under an existing
                // name overwrites that set.
                System.IO.File.WriteAllLines(filePath + "/" + preferenceName + ".txt", preferenceList);

                // The scan keeps the index free of repeats: saving "Hard" twice adds "Hard" to
                // savedFiles only once.
                bool notAdded = true;

                //Add the file name to the SavedFiles.txt for load purposes
                for (int i = 0; i < savedFiles.Count(); i++)
                {
                    if (preferenceName == savedFiles[i])
                    {
                        notAdded = false;
                        break;
                    }
                }

                if (notAdded == true)
                    savedFiles.Add(preferenceName);

                // The whole index is rewritten on each save. An exception from either write is
                // swallowed; if the first write fails, the index is left as it was.
                System.IO.File.WriteAllLines(mainGame.filePath + "/SavedFiles.txt", savedFiles);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the preferences from a selected txt file within selected folder and assigns them to the preferences
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="preferenceName"></param>
        public void LoadPreferences(string filePath, string preferenceName)
        {
            try
            {
                // A missing file or one with fewer than 18 lines throws; the catch then skips
                // AssignPreferences, while fields already assigned before the failing line keep
                // their new values.
                string[] lines = System.IO.File.ReadAllLines(filePath + "/" + preferenceName + ".txt");

                // Only "ancient" and "future" are tested; any other text, "modern" included,
                // selects modern.
                if (lines[0] == "ancient")
                    PlayerType = CharacterType.ancient;
                else if (lines[0] == "future")
                    PlayerType = CharacterType.future;
                else
                    PlayerType = CharacterType.modern;

                // Convert.ToInt32 throws FormatException on text that is not a whole number, which
                // ends the load at that line.
                ErasPercent[0] = Convert.ToInt32(lines[1]);
                ErasPercent[1] = Convert.ToInt32(lines[2]);
                ErasPercent[2] = Convert.ToInt32(lines[3]);

                TotalEnemies = Convert.ToInt32(lines[4]);
                EnemiesAtOnce = Convert.ToInt32(lines[5]);

                PlayerAccuracy = Convert.ToInt32(lines[6]);
                PlayerFiringSpeed = Convert.ToInt32(lines[7]);
                PlayerHealth = Convert.ToInt32(lines[8]);
                // This field and the speed and health fields below are floats filled from
                // whole-number parses.
                PlayerSpeed = Convert.ToInt32(lines[9]);

                AncientSpeed = Convert.ToInt32(lines[10]);
                ModernSpeed = Convert.ToInt32(lines[11]);
                FutureSpeed = Convert.ToInt32(lines[12]);

                AncientHealth = Convert.ToInt32(lines[13]);
                ModernHealth = Convert.ToInt32(lines[14]);
                FutureHealth = Convert.ToInt32(lines[15]);

                EnemyAccuracy = Convert.ToInt32(lines[16]);
                BodyDuration = Convert.ToInt32(lines[17]);
                
                //Assign the preferences to the game class
                mainGame.AssignPreferences(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the default values for the game
        /// </summary>
        public void LoadDefault()
        {
            // Same era split, 40/40/20, as set in the constructor's first call, so these are the
            // values the game starts with.
            ErasPercent[0] = 40;
            ErasPercent[1] = 40;
            ErasPercent[2] = 20;

            PlayerType = CharacterType.modern;

            // 200 enemies overall with 20 as the at-once figure; presets vary these two together.
            TotalEnemies = 200;
            EnemiesAtOnce = 20;

            // Passed on as an accuracy figure; Next(accuracy) in a random spread needs it to be
            // zero or more.
            PlayerAccuracy = 20;
            PlayerFiringSpeed = 15;
            PlayerHealth = 100;
            PlayerSpeed = 1;

            AncientSpeed = 1;
            ModernSpeed = 1;
            FutureSpeed = 1;

            AncientHealth = 1;
            ModernHealth = 1;
            FutureHealth = 1;

            EnemyAccuracy = 50;
            BodyDuration = 60;

            // Because the constructor calls this method, the game receives these defaults before
            // the saved-names index is read.
            mainGame.AssignPreferences(this);
        }

        /// <summary>
        /// Loads the selected prefernece preset onto the preferences
        /// </summary>
        /// <param name="preset"></param>
        public void LoadPreset(string preset)
        {
            // Comparisons are exact and case-sensitive; a name that matches none of the branches
            // leaves every value unchanged.
            if (preset == "FastPaced_Easy")
            {
                PlayerType = CharacterType.modern;

                ErasPercent[0] = 40;
                ErasPercent[1] = 30;
                ErasPercent[2] = 30;

                // 300 enemies overall with 70 at once, alongside PlayerHealth 1100 below.
                TotalEnemies = 300;
                EnemiesAtOnce = 70;

                PlayerAccuracy = 20;
                PlayerFiringSpeed = 10;
                PlayerHealth = 1100;
                PlayerSpeed = 1;

                AncientSpeed = 1;
                ModernSpeed = 1;
                FutureSpeed = 1;

                AncientHealth = 1;
                ModernHealth = 1;
                FutureHealth = 1;

                EnemyAccuracy = 50;
                BodyDuration = 80;
            }
            else if (preset == "InstaDeath_Medium")
            {
                PlayerType = CharacterType.modern;

                // All of the era split goes to the middle entry.
                ErasPercent[0] = 0;
                ErasPercent[1] = 100;
                ErasPercent[2] = 0;

                TotalEnemies = 200;
                EnemiesAtOnce = 10;

                PlayerAccuracy = 10;
                PlayerFiringSpeed = 12;
                PlayerHealth = 1;
                PlayerSpeed = 2;

                AncientSpeed = 1;
                ModernSpeed = 1;
                FutureSpeed = 1;

                AncientHealth = 1;
                ModernHealth = 1;
                FutureHealth = 1;

                EnemyAccuracy = 40;
                BodyDuration = 150;
            }
            else if (preset == "AncientWarrior_Challenge")
            {
                PlayerType = CharacterType.ancient;

                ErasPercent[0] = 50;
                ErasPercent[1] = 15;
                ErasPercent[2] = 35;

                TotalEnemies = 200;
                EnemiesAtOnce = 20;

                PlayerAccuracy = 20;
                PlayerFiringSpeed = 15;
                // Player health of 1 here, as in InstaDeath_Medium and AncientWarrior_Challenge2.
                PlayerHealth = 1;
                PlayerSpeed = 1;

                AncientSpeed = 1;
                ModernSpeed = 1;
                FutureSpeed = 2;

                AncientHealth = 1;
                ModernHealth = 1;
                FutureHealth = 1;

                EnemyAccuracy = 50;
                BodyDuration = 150;
            }
            else if (preset =="FutureWarrior_Easy")
            {
                PlayerType = CharacterType.future;

                ErasPercent[0] = 70;
                ErasPercent[1] = 5;
                ErasPercent[2] = 25;

                TotalEnemies = 200;
                EnemiesAtOnce = 20;

                PlayerAccuracy = 20;
                PlayerFiringSpeed = 15;
                PlayerHealth = 200;
                PlayerSpeed = 1;

                AncientSpeed = 3;
                ModernSpeed = 2;
                FutureSpeed = 1;

                AncientHealth = 1;
                ModernHealth = 1;
                FutureHealth = 1;

                EnemyAccuracy = 10;
                BodyDuration = 150;
            }
            else if (preset == "AncientWarrior_Challenge2")
            {
                PlayerType = CharacterType.ancient;

                // All of the era split goes to the last entry, with only 5 enemies overall.
                ErasPercent[0] = 0;
                ErasPercent[1] = 0;
                ErasPercent[2] = 100;

                TotalEnemies = 5;
                EnemiesAtOnce = 5;

                PlayerAccuracy = 20;
                PlayerFiringSpeed = 15;
                PlayerHealth = 1;
                PlayerSpeed = 1;

                AncientSpeed = 1;
                ModernSpeed = 1;
                FutureSpeed = 2;

                AncientHealth = 1;
                ModernHealth = 1;
                FutureHealth = 1;

                EnemyAccuracy = 50;
                BodyDuration = 60;
            }
            else if (preset == "Attack_of_the_Sentinels")
            {
                PlayerType = CharacterType.modern;

                ErasPercent[0] = 0;
                ErasPercent[1] = 0;
                ErasPercent[2] = 100;

                // The largest counts of any preset: 3000 overall and 600 at once.
                TotalEnemies = 3000;
                EnemiesAtOnce = 600;

                PlayerAccuracy = 15;
                PlayerFiringSpeed = 5;
                PlayerHealth = 1000;
                PlayerSpeed = 2;

                AncientSpeed = 1;
                ModernSpeed = 1;
                FutureSpeed = 1;

                AncientHealth = 1;
                ModernHealth = 1;
                FutureHealth = 1;

                EnemyAccuracy = 50;
                // BodyDuration of 0, the only preset that sets it this low.
                BodyDuration = 0;
            }
            // Runs for every preset string, including one that matched nothing, in which case the
            // game is handed its current values again.
            mainGame.AssignPreferences(this);
        }
    }
}
