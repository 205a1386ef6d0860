/*
 * A modern-era soldier that is either the player or a computer opponent, advanced by one call to
 * Update per frame. Update counts down shared timers, picks body and leg animation frames from the
 * current action, then applies mouse and keyboard input for the player or chase, fire and retreat
 * steering for the computer, and finally moves and prunes the soldier's bullets. The player always
 * sits at the centre of the screen, so Move adds the player's steps to the game's playerMovement
 * while computer soldiers change their own location. Dying is a timed action that ends by setting
 * remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Constant_Through_the_Ages
{
    public class ModernCharacter : ICharacter
    {
        private Game1 mainGame;
        /// <summary>
        /// Selects which branch of Update sets currentFrame and whether shots can fire.
        /// </summary>
        public Action action;
        /// <summary>
        /// For the player this is reset to the screen centre on every living Update, so only
        /// computer soldiers keep a real position here.
        /// </summary>
        public Vector2 location;
        public SpriteEffects spriteEffects;
        /// <summary>
        /// Above zero means alive; the first Update at or below zero starts dying and sets health
        /// to -100, which the health &gt; -50 checks use to run that switch only once.
        /// </summary>
        public int health = 0;
        public int maxHealth;
        public float rotation = 0;
        /// <summary>
        /// Body frame chosen by Update: 0 stand, 1 wind-up, 2 firing, 3 and 4 walking, 5 aiming, 6
        /// falling and 7 body.
        /// </summary>
        public int currentFrame = 0;
        /// <summary>
        /// Leg frame, 8 to 10 during the walk cycle and 12 when not walking.
        /// </summary>
        public int additionalFrame = 0;

        /// <summary>
        /// Main per-action countdown for attack wind-up, body walk cycle and dying, each
        /// decremented once per Update down to zero.
        /// </summary>
        public int wait = 0;
        /// <summary>
        /// Leg walk cycle, refilled to 45 whenever it reaches 1 while walking.
        /// </summary>
        private int waitSecond = 0;
        /// <summary>
        /// Cooldown before the next normal shot.
        /// </summary>
        private int waitThird = 0;
        /// <summary>
        /// Cooldown before the next aimed shot; it only counts down while waitThird is zero, so
        /// normal fire pauses it.
        /// </summary>
        private int waitFourth = 0;
        /// <summary>
        /// Length of the recoil push; recoil is cleared as soon as this reaches zero.
        /// </summary>
        public int waitFifth = 0;

        public bool remove = false;
        public bool walking = false;

        /// <summary>
        /// Bullets fired by this soldier, advanced and pruned at the end of each Update.
        /// </summary>
        public List<Bullet> bulletList = new List<Bullet>();

        private bool isCharAI;
        public bool recoil = false;

        /// <summary>
        /// The player starts with full PlayerHealth at the screen centre, a computer soldier at a
        /// random location with health from ModernHealth; both start standing and facing unflipped.
        /// </summary>
        public ModernCharacter(Game1 game, bool AI)
        {
            spriteEffects = SpriteEffects.None;
            action = Action.stand;
            bulletList.Clear();
            mainGame = game;

            isCharAI = AI;
            if (AI == false)
            {
                maxHealth = mainGame.preferences.PlayerHealth;
                location = new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2);
                health = maxHealth;
            }
            else
            {
                location = mainGame.GetRandomLocation();
                // The product is cast to int, so any fractional part of five times ModernHealth is
                // dropped.
                health = (int)(5 * mainGame.preferences.ModernHealth);
            }
        }

        public void Update()
        {
            // Each counter stops at zero rather than going negative, so later checks like wait <=
            // 1 or waitThird <= 0 stay meaningful.
            if(wait > 0)
                wait--;
            if(waitSecond > 0)
                waitSecond--;
            if(waitThird > 0)
                waitThird--;
            else if(waitFourth > 0)
                waitFourth--;
            if (waitFifth > 0)
                waitFifth--;
            // With waitFifth already at zero, a recoil flag is cleared here before it can move the
            // soldier.
            if (waitFifth <= 0)
                recoil = false;

            //recoil
            if (recoil)
            {
                // Recoil pushes the soldier opposite to its facing at half speed on each frame it
                // lasts.
                Move(Direction.backward, 0.5f);
            }

            //attacking
            if (action == Action.attack || action == Action.aim)
            {

                // Setting wait to 7 on entry gives seven frames of wind-up frame 1 before frame 2
                // (attack) or 5 (aim) appears.
                if (wait > 0)
                    currentFrame = 1;
                else
                {
                    if (action == Action.attack)
                        currentFrame = 2;
                    else if (action == Action.aim)
                        currentFrame = 5;
                }
            }

            if(walking == true)
            {
                // Over a 45-step cycle the legs show 8 for 45 to 35, 9 for 34 to 24 and 10 from 23
                // down, since values of 12 and below leave the last frame in place.
                if(waitSecond > 34)
                   additionalFrame = 8;
                else if(waitSecond > 23)
                   additionalFrame = 9;
                else if(waitSecond > 12)
                   additionalFrame = 10;

                if(waitSecond <= 1)
                    waitSecond = 45;
            }
            else
                additionalFrame = 12;

            //walking
            if (action == Action.walk)
            {
                if(wait > 34)
                {
                    currentFrame = 0;//hands close to body
                    // At the start of the body cycle, wait is synced to the leg counter so body
                    // and legs animate in step.
                    if(wait == 35 && wait != waitSecond)
                        wait = waitSecond;
                }
                else if(wait > 23)
                    currentFrame = 3;//feet close together
                else if(wait > 12)
                    currentFrame = 0;//hands close to body
                else if(wait > 1)
                    currentFrame = 4;//walking
                
                // A fresh body cycle starts at 45: 45 to 35 shows frame 0, 34 to 24 frame 3, 23 to
                // 13 frame 0 and 12 to 2 frame 4.
                if(wait <= 1)
                    wait = 45;
            }


            if (action == Action.dying)
            {
                // Dying starts with wait at BodyDuration + 30, so the falling frame shows for
                // about 30 frames before the body frame.
                if (wait > mainGame.preferences.BodyDuration)
                    currentFrame = 6;
                else
                {
                    if (wait == mainGame.preferences.BodyDuration)
                    {
                        // Next(3) yields 0, 1 or 2: horizontal flip, vertical flip, or the current
                        // orientation kept, decided once as the body appears.
                        int flip = mainGame.randomNumbers[0].Next(3);
                        if (flip == 0)
                            spriteEffects = SpriteEffects.FlipHorizontally;
                        else if (flip == 1)
                            spriteEffects = SpriteEffects.FlipVertically;
                    }
                    currentFrame = 7;
                }
                // The game can drop the character once this flag is set after the body duration
                // runs out.
                if(wait <= 1)
                    remove = true;
            }
            if (action == Action.stand)
                currentFrame = 0;

            //if player(controlling modern)
            if (isAI == false)
            {
                if (health > 0)
                {
                    //facing where movement is directed(mouse)
                    location = new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2);
                    float xDif = (Mouse.GetState().X - location.X);
                    float yDif = (Mouse.GetState().Y - location.Y);
                    // Atan2 gives the angle from the player to the cursor in radians, from -π to
                    // π, with y growing downward as on screen.
                    rotation = (float)Math.Atan2(yDif, xDif);

                    //shooting
                    MouseState mouse = Mouse.GetState();
                    if (mouse.RightButton == ButtonState.Pressed)
                    {
                        if (!(action == Action.aim || action == Action.attack))
                        {
                            action = Action.aim;
                            // Aiming starts with the same seven-frame wind-up, and the aimed
                            // cooldown is raised to at least 40 frames so an aimed shot cannot
                            // come instantly.
                            wait = 7;
                            if (waitFourth < 40)
                                waitFourth = 40;
                        }
                    }
                    else if (action == Action.aim)
                        action = Action.stand;

                    if (mouse.LeftButton == ButtonState.Pressed)
                    {
                        if (!(action == Action.attack || action == Action.aim))
                        {
                            action = Action.attack;
                            wait = 7;
                            waitThird = 0;
                        }
                        // An aimed shot needs both buttons held: right to aim, left to fire, then
                        // 120 frames before the next one.
                        if (action == Action.aim && waitFourth <= 0)
                        {
                            //shoot aimed shot
                            bulletList.Add(new Bullet(mainGame, location, rotation, true, 4, true));
                            waitFourth = 120;
                        }
                        // Normal shots need frame 2, so none fire during the wind-up or while
                        // aiming, when the frame is 5.
                        if (waitThird <= 0 && currentFrame == 2)
                        {
                            //shoot normal shot
                            bulletList.Add(new Bullet(mainGame, location, rotation, true, mainGame.preferences.PlayerAccuracy, false));
                            // PlayerFiringSpeed is the number of frames between normal shots.
                            waitThird = mainGame.preferences.PlayerFiringSpeed;
                        }
                    }
                    else if (action == Action.attack)
                        action = Action.stand;

                    //walking control
                    KeyboardState keyboard = Keyboard.GetState();
                    // Each held key calls Move once, so W and D together add a forward and a
                    // sideways step of equal length, about 1.41 times one step diagonally.
                    if (keyboard.IsKeyDown(Keys.W) || keyboard.IsKeyDown(Keys.S) || keyboard.IsKeyDown(Keys.A) || keyboard.IsKeyDown(Keys.D))
                    {
                        walking = true;
                        if (!(action == Action.attack || action == Action.aim))
                            action = Action.walk;
                        if (action == Action.stand)
                        {
                            wait = 45;
                            waitSecond = 45;
                        }
                        float speedMultiplier = 1f;
                        // Moving while attacking or aiming is at half speed.
                        if (action == Action.attack || action == Action.aim)
                            speedMultiplier = 0.5f;
                        if (keyboard.IsKeyDown(Keys.W))
                            Move(Direction.forward, speedMultiplier);
                        if (keyboard.IsKeyDown(Keys.S))
                            Move(Direction.backward, speedMultiplier);
                        if (keyboard.IsKeyDown(Keys.D))
                            Move(Direction.right, speedMultiplier);
                        if (keyboard.IsKeyDown(Keys.A))
                            Move(Direction.left, speedMultiplier);
                    }
                    else
                    {
                        walking = false;
                        if (action == Action.walk)
                        {
                            action = Action.stand;
                        }
                    }
                }
                else
                {
                    // The death switch runs once; afterwards health is -100 and the soldier only
                    // animates until removed.
                    if (health > -50)
                    {
                        action = Action.dying;
                        walking = false;
                        wait = mainGame.preferences.BodyDuration + 30;
                        health = -100;
                    }
                }
            }
            else
            {
                if (health <= 0)
                {
                    if (health > -50)
                    {
                        action = Action.dying;
                        walking = false;
                        // As for the player, computer soldiers stay in the falling frame for 30
                        // frames before becoming a body.
                        wait = mainGame.preferences.BodyDuration + 30;
                        health = -100;
                    }
                }
                else//when it is mechine
                {
                    //controlling the movement of the modern
                    bool playerDead = false;
                    // Once the player character is dead, whatever its type, the soldier backs away
                    // instead of attacking.
                    if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
                    {
                        AncientCharacter player = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                        if (player.health <= 0)
                            playerDead = true; 
                    }
                    else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                    {
                        ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                        if (player.health <= 0)
                            playerDead = true;
                    }
                    else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
                    {
                        FutureCharacter player = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                        if (player.health <= 0)
                            playerDead = true;
                    }

                    // The screen centre is where the player stands, so these differences point
                    // from this soldier to the player.
                    float xDif = (mainGame.graphics.PreferredBackBufferWidth / 2) - location.X;
                    float yDif = (mainGame.graphics.PreferredBackBufferHeight / 2) - location.Y;
                    if (playerDead == false)
                    {
                        rotation = (float)Math.Atan2(yDif, xDif);

                        float distance = Vector2.Distance(location, new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2));
                        // Within 250 pixels the soldier stops and fires every 40 frames once its
                        // wind-up reaches frame 2.
                        if (distance <= 250)
                        {
                            walking = false;
                            if (action != Action.attack)
                            {
                                action = Action.attack;
                                wait = 7;
                                waitThird = 0;
                            }
                            if (waitThird <= 0 && currentFrame == 2)
                            {
                                bulletList.Add(new Bullet(mainGame, location, rotation, false, mainGame.preferences.EnemyAccuracy, false));
                                waitThird = 40;
                            }
                        }
                        else if (distance > 250)
                        {
                            // Walking starts only beyond 265 but continues down to 250, so a
                            // soldier near the edge does not flip between states each frame;
                            // between 250 and 265 an attacking soldier keeps its action but does
                            // not fire.
                            if (action != Action.walk && distance > 265)
                            {
                                action = Action.walk;
                                walking = true;
                                Move(Direction.forward, 0.6f);
                            }
                            else if (action == Action.walk)
                            {
                                walking = true;
                                Move(Direction.forward, 0.6f);
                            }
                        }
                    }
                    else
                    {
                        // With the player dead, the soldier keeps facing the centre and steps
                        // backward at 40 percent speed.
                        action = Action.walk;
                        rotation = (float)Math.Atan2(yDif, xDif);
                        Move(Direction.backward, 0.4f);
                        walking = true;
                    }
                }
            }

            for (int i = 0; i < bulletList.Count(); i++)
            {
                bulletList[i].Update(mainGame);
                // Subtracting playerMovement keeps bullets fixed in the world while the view
                // follows the player.
                bulletList[i].location -= mainGame.playerMovement;
                // Bullets are dropped when they flag themselves or drift more than 3000 pixels
                // from the screen centre.
                if (bulletList[i].removeBullet == true ||
                    Vector2.Distance(bulletList[i].location, new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2)) > 3000)
                {
                    bulletList.RemoveAt(i);
                    // Stepping back after RemoveAt makes the next pass examine the bullet that
                    // moved into this slot.
                    i--;
                }
            }
        }

        /// <summary>
        /// Turns a direction relative to the current rotation into a step of base length 2, scaled
        /// by speed and by PlayerSpeed or ModernSpeed.
        /// </summary>
        public void Move(Direction direction, float speed)//speed = decimal form of precentage(0.6 = 60%)
        {
            Vector2 movementAmount = new Vector2(0, 0), move = new Vector2(0, 0);
            float speedMult = 1f;
            if (isAI == false)
                speedMult = mainGame.preferences.PlayerSpeed;
            else
                speedMult = mainGame.preferences.ModernSpeed;

            if (direction == Direction.forward || direction == Direction.backward)
            {
                // With rotation 0, speed 0.5 and a multiplier of 1, forward gives (1, 0) and
                // backward (-1, 0).
                movementAmount.X = (float)(2 * Math.Cos(rotation) * speed * speedMult);
                movementAmount.Y = (float)(2 * Math.Sin(rotation) * speed * speedMult);
                if (direction == Direction.forward)
                    move = movementAmount;
                if (direction == Direction.backward)
                    move = -movementAmount;
            }

            if (direction == Direction.right || direction == Direction.left)
            {
                // Rotating (2, 0) by rotation plus 90 degrees gives a step at right angles to the
                // facing, for rotation 0 it is (0, 2), down the screen.
                movementAmount = Vector2.Transform(new Vector2(2, 0), Matrix.CreateRotationZ(rotation + MathHelper.ToRadians(90)));
                if (direction == Direction.right)
                    move = movementAmount * speed * speedMult;
                if (direction == Direction.left)
                    move = -movementAmount * speed * speedMult;
            }


            if (isAI == false)
                mainGame.playerMovement += move;
            else
                location += move;
        }

        public void Attack()
        {
        }

        /// <summary>
        /// Converts both headings to degrees in 0 to 360, reverses this soldier's heading, and
        /// returns false when that reversed heading lies within 90 degrees of the player's heading,
        /// measured the short way round.
        /// </summary>
        public bool FacingOppositeDirections()
        {
            float rot = MathHelper.ToDegrees(rotation);
            float plyRot = 0;

            if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
            {
                AncientCharacter ancient = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                plyRot = MathHelper.ToDegrees(ancient.rotation);
            }
            else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
            {
                ModernCharacter modern = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                plyRot = MathHelper.ToDegrees(modern.rotation);
            }
            else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
            {
                FutureCharacter future = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                plyRot = MathHelper.ToDegrees(future.rotation);
            }

            // A negative angle r becomes r + 360, so -90 becomes 270.
            if (rot < 0)
                rot = ((rot * -1) - 180) * -1 + 180;
            if (plyRot < 0)
                plyRot = ((plyRot * -1) - 180) * -1 + 180;

                // Adding 180 turns this soldier's heading around; values above 360 wrap back, so
                // 350 becomes 170.
                rot += 180;
            if (rot > 360)
                rot -= 360;

            float distance = 0;

            if (rot < plyRot)
                distance = plyRot - rot;
            else if (plyRot < rot)
                distance = rot - plyRot;
            // A gap of more than half a turn is measured the short way round, across 0/360.
            if (distance > 180)
                distance = 360 - distance;

            bool facing = true;
            if (distance < 90)
                facing = false;

            if (facing == true)
            {
                rot = MathHelper.ToDegrees(rotation);
                if (rot < 0)
                    rot = ((rot * -1) - 180) * -1 + 180;
                rot += 180;
                if (rot < plyRot)
                    distance = plyRot - rot;
                else if (plyRot < rot)
                    distance = rot - plyRot;

                distance *= Math.Sign(distance);
                if (distance < 90)
                    facing = false;
            }

            return facing;
        }

        public CharacterType characterType
        {
            get { return CharacterType.modern; }
        }

        public bool isAI
        {
            get { return isCharAI; }
        }

        public Texture2D characterAtlas
        {
            // The texture is loaded through the content manager on each access; XNA's
            // ContentManager returns its cached copy after the first load.
            get { return mainGame.Content.Load<Texture2D>("ModernAtlas"); }
        }
    }
}
