using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Constant_Through_the_Ages
{
    /// <summary>
    /// A single shot. Its flight and hits are resolved in Update, and the owner discards it once
    /// removeBullet is set.
    /// </summary>
    public class Bullet
    {
        public Texture2D bulletImage;
        public Vector2 location;
        Vector2 velocity;
        public float rotation;
        public bool player;
        public bool removeBullet;
        public bool aimedShot;

        //For Aimed shot 
        int peopleHit = 0;
        List<ICharacter> charactersHit = new List<ICharacter>();

        public Bullet(Game1 game, Vector2 Location, float Rotation, bool shotByPlayer, int accuracy, bool aimed)
        {
            location = Location;
            // Moves the start point from the shooter's centre to the gun barrel, rotated with the
            // facing. The offset is (23, -35) in the sprite's frame.
            location += Vector2.Transform(new Vector2(23, -35), Matrix.CreateRotationZ(Rotation + MathHelper.ToRadians(90))); //Location where the bullet has to start which is from the gun barrel

            player = shotByPlayer;
            // Drawing rotation is a quarter turn ahead of the travel direction, matching the
            // sprite's orientation.
            rotation = Rotation + MathHelper.ToRadians(90);

            bulletImage = game.Content.Load<Texture2D>("Bullet"); //Load the bullet texture
            removeBullet = false;

            aimedShot = aimed;  //Determines whether this is the special kind of ShotFired

            //Accuracy
            Random random = new Random();
            // Random spread. With accuracy 20, randomNumber is 0..19, so the offset is -10..+9
            // degrees. A lower value means a tighter cone, and accuracy must not be negative for
            // Next.
            int randomNumber = random.Next(accuracy);
            velocity = new Vector2(0, 0);

            // Speed is a fixed 10 units per Update along the spread-adjusted direction.
            velocity += Vector2.Transform(new Vector2(10, 0), Matrix.CreateRotationZ(Rotation + MathHelper.ToRadians(randomNumber - accuracy / 2))); //Set the velocity of the bullet; change 10 to something else if you want faster or lower bullet speed
        }

        public void Update(Game1 game)
        {
            location += velocity;       //Update the bullet movement

            float distance = 0;

            if (player == false) //If the bullet is shot by the enemy.
            {
                //Checks if the bullet has collided with the player
                distance = Vector2.Distance(location, new Vector2(game.graphics.PreferredBackBufferWidth / 2, game.graphics.PreferredBackBufferHeight / 2));

                // The player always sits at the screen centre, so an enemy bullet hits when it
                // comes within 30 units of it.
                if (distance < 30)
                {
                    removeBullet = true;

                    if (game.characterList[game.playerIndex].characterType == CharacterType.ancient)
                    {
                        AncientCharacter ancient = game.characterList[game.playerIndex] as AncientCharacter;

                        // A blocking ancient player takes no damage, but the bullet is still
                        // removed.
                        if (ancient.action != Action.block)
                            ancient.health -= 4;       //Center screen is where the player is 
                        //If the player is blocking, then no hits are taken.
                    }
                    else if (game.characterList[game.playerIndex].characterType == CharacterType.modern)
                    {
                        ModernCharacter modern = game.characterList[game.playerIndex] as ModernCharacter;

                        modern.health -= 4;
                    }
                    else if (game.characterList[game.playerIndex].characterType == CharacterType.future)
                    {
                        FutureCharacter future = game.characterList[game.playerIndex] as FutureCharacter;

                        future.health -= 4;
                    }
                }
            }
            else                //If the bullet is shot by the player
            {
                //Checks if the bullet has collided with the enemies
                for (int i = 0; i < game.characterList.Count(); i++)
                {
                    // Player bullets only test AI characters, so they never hit the player.
                    if (game.characterList[i].isAI)
                    {
                        Vector2 characterLocation = new Vector2(0, 0);

                        if (game.characterList[i].characterType == CharacterType.ancient)
                        {
                            AncientCharacter ancient = game.characterList[i] as AncientCharacter;
                            characterLocation = ancient.location;
                        }
                        else if (game.characterList[i].characterType == CharacterType.modern)
                        {
                            ModernCharacter modern = game.characterList[i] as ModernCharacter;
                            characterLocation = modern.location;
                        }
                        else if (game.characterList[i].characterType == CharacterType.future)
                        {
                            FutureCharacter future = game.characterList[i] as FutureCharacter;
                            characterLocation = future.location;
                        }

                        distance = Vector2.Distance(location, characterLocation);

                        // A character this shot has already reached is passed over, so an
                        // aimed shot hits each enemy it flies through once.
                        if (distance < 30 && !charactersHit.Contains(game.characterList[i]))     //Inside the circle of any bot/player
                        {
                            charactersHit.Add(game.characterList[i]);
                            if (game.characterList[i].characterType == CharacterType.ancient)
                            {
                                AncientCharacter ancient = game.characterList[i] as AncientCharacter;

                                // Dead bodies are skipped, letting the bullet pass through to
                                // anyone behind.
                                if (ancient.health > 0) //if the ai is dead, bullets slide on the body
                                {
                                    // An aimed shot ignores the block. An ordinary shot against a
                                    // block costs the shield one durability but still counts as
                                    // the bullet's hit.
                                    if (ancient.action != Action.block || aimedShot == true) //If the AI is blocking, no hits are taken
                                    {
                                        ancient.health -= 10; //Slight Hit
                                        peopleHit += 1;
                                    }
                                    else
                                        ancient.shieldDurability -= 1; //Take some durability from the shield

                                    // A blocked hit does not add to peopleHit, so an aimed shot
                                    // keeps flying through blockers. It is removed only after the
                                    // 11th enemy it damages, since the test is > 10.
                                    if (aimedShot == false || peopleHit > 10)  //A normal shot stops at the first hit; the Aimed Shot can hit a maximum of about 10 enemies
                                        removeBullet = true;
                                    // Stops at one character per frame, so an aimed shot
                                    // overlapping two bodies damages only the first this Update.
                                    break;
                                }
                            }
                            else if (game.characterList[i].characterType == CharacterType.modern)
                            {
                                ModernCharacter modern = game.characterList[i] as ModernCharacter;

                                if (modern.health > 0) //if the ai is dead, bullets slide on the body
                                {
                                    modern.health -= 10; //Slight Hit
                                    peopleHit += 1;

                                    if (aimedShot == false || peopleHit > 10)         //A normal shot stops at the first hit; the Aimed Shot can hit a maximum of about 10 enemies
                                        removeBullet = true;
                                    break;
                                }
                            }
                            else if (game.characterList[i].characterType == CharacterType.future)
                            {
                                FutureCharacter future = game.characterList[i] as FutureCharacter;

                                if (future.health > 0) //if the ai is dead, bullets slide on the body
                                {
                                    future.health -= 10; //Slight Hit
                                    peopleHit += 1;

                                    if (aimedShot == false || peopleHit > 10)      //A normal shot stops at the first hit; the Aimed Shot can hit a maximum of about 10 enemies
                                        removeBullet = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }          

    }
}
