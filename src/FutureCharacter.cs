/*
 * Drives one fighter, either the player or an AI enemy, through a per-frame Update that ticks
 * timers, picks sprite frames and then reads the mouse and keyboard for the player or runs a
 * timer-driven circle, charge and retreat cycle for the AI. Update calls Move, which raises the
 * speed field toward 100 and scales each step by it. The player's steps go into
 * Game1.playerMovement while its location stays at the screen centre, whereas an AI moves its own
 * location. Attack settles hits in both directions, calling FacingOppositeDirections when an
 * AncientCharacter player is blocking. The health, recoil and waitThird fields are also written by
 * Attack running on other instances.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using System;

namespace Constant_Through_the_Ages
{
    /// <summary>
    /// Other code reaches this character's fields by checking characterType and casting, as this
    /// class does for its own opponents.
    /// </summary>
    public class FutureCharacter : ICharacter
    {
        /// <summary>
        /// Supplies preferences, screen size, the character list, the player index, random sources
        /// and the player's accumulated movement.
        /// </summary>
        Game1 mainGame;

        /// <summary>
        /// Momentum from 0 to 100, raised by one on each Move call and applied as a percentage of
        /// the step; Update compares it with 50 and 90 to choose frames and to allow attacks.
        /// </summary>
        public float speed = 0;
        public Action action;
        /// <summary>
        /// For the living player this is reset to the screen centre every frame; an AI's location
        /// is compared against that same centre.
        /// </summary>
        public Vector2 location;
        /// <summary>
        /// Copy of the player's location taken when a circling cycle starts; the AI circles this
        /// fixed point even if the player moves.
        /// </summary>
        public Vector2 locationCircled;
        public int health = 0;
        public float rotation = 0;
        public float headRotation = 0;
        /// <summary>
        /// Head opacity, swinging between about 0.6 and 1 while alive and fading to zero while
        /// dying.
        /// </summary>
        public float headVisibility = 1.0f;
        /// <summary>
        /// Floor of the current fade-out; zero means the head is fading back in. Starting at 0.7
        /// makes the first fade run from 1 to 0.7 over 60 frames.
        /// </summary>
        float minVisibility = 0.7f;
        public int currentFrame = 0;
        public int additionalFrame = 0;
        public int headFrame = 0;
        public int fumesFrame = 0;
        public int finalFrame = 15;
        public SpriteEffects spriteEffects;
        /// <summary>
        /// wait times both the facing turn during an attack (30 or 20 frames) and the death
        /// animation; waitThird is the recoil timer that an attacker sets to 30.
        /// </summary>
        public int wait = 0, waitThird = 0;
        /// <summary>
        /// waitFourth is the AI phase counter: positive while circling, 0 to -24 while charging,
        /// -25 to -99 while retreating, -100 or lower to start a new cycle. waitFifth spaces
        /// exhaust frame changes ten frames apart.
        /// </summary>
        int waitSecond = 0, waitFourth = -100, waitFifth = 0;
        public bool remove = false;
        /// <summary>
        /// True while the player is turning between the two attack facings; Update then shows frame
        /// 5 and withholds Attack.
        /// </summary>
        public bool transition = false;
        public bool moving = false;
        public bool recoil = false;
        public bool clockwise = false;
        /// <summary>
        /// Set when an AI strike lands in range so the close-range trigger fires once per cycle;
        /// cleared when a new cycle starts.
        /// </summary>
        bool attackedOnce = false;
        /// <summary>
        /// Assigned only for the player; for an AI it stays 0.
        /// </summary>
        public int maxHealth;
        bool isCharAI;

        /// <summary>
        /// The player starts at the screen centre with full preference health. An AI starts at a
        /// random game location with five times FutureHealth, truncated to int, so with
        /// FutureHealth 3 it has 15 health and falls to three 5-damage player hits.
        /// </summary>
        public FutureCharacter(Game1 game, bool AI)
        {
            spriteEffects = SpriteEffects.None;
            action = Action.stand;
            mainGame = game;
            isCharAI = AI;
            if (!AI)
            {
                maxHealth = mainGame.preferences.PlayerHealth;
                location = new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2);
                health = maxHealth;
            }
            else
            {
                location = mainGame.GetRandomLocation();
                locationCircled = new Vector2(0, 0);
                health = (int)(5 * mainGame.preferences.FutureHealth);
            }
        }

        public CharacterType characterType
        {
            get { return CharacterType.future; }
        }

        public Texture2D characterAtlas
        {
            // ContentManager caches loaded assets by name, so each read after the first returns
            // the same texture.
            get { return mainGame.Content.Load<Texture2D>("FutureAtlas"); }
        }

        public bool isAI
        {
            get { return isCharAI; }
        }

        /// <summary>
        /// Frame selection near the top reads the action left by the previous frame; player input
        /// further down can then overwrite currentFrame with 5 or 6 for the attack pose.
        /// </summary>
        public void Update()
        {
            // These counters stop at 0. waitFourth is left out because the AI phase logic depends
            // on its negative values.
            if (wait > 0)
                wait--;
            if (waitSecond > 0)
                waitSecond--;
            if (waitThird > 0)
                waitThird--;
            if (waitFifth > 0)
                waitFifth--;

            // Recoil lasts while waitThird is above zero, pushing the character backward at half
            // step on each of those frames.
            if (waitThird <= 0)
                recoil = false;

            if (recoil)
                Move(Direction.backward, 0.5f);

            // The head fades down 0.005 per frame until it reaches minVisibility, then fades up
            // while alive. On reaching 1 a new floor from 0.60 to 0.79 is drawn, since Random.Next
            // excludes its upper bound of 80.
            if (minVisibility > 0)
            {
                headVisibility -= 0.005f;
                if (headVisibility <= minVisibility)
                {
                    minVisibility = 0f;
                }
            }
            // On the frame the floor is reached this block also runs, so that frame adds back the
            // 0.005 just removed.
            if (minVisibility <= 0 && health > 0)
            {
                headVisibility += 0.005f;
                if (headVisibility >= 1)
                {
                    Random random = new Random();
                    minVisibility = random.Next(60, 80) / 100f;
                }
            }
            //frames depending on the action

            if (action == Action.stand)
            {
                // Above speed 50 a standing character keeps its previous frame, so a coasting
                // player still shows the moving pose until it slows.
                if (speed <= 50f)
                {
                    currentFrame = 1;
                    additionalFrame = 15;
                    moving = false;
                }
            }
            if (action == Action.walk || action == Action.attack)
            {
                // Below 90 the slow moving frame is used; at 90 or more frame 4 is used, which
                // also selects head frame 14 and the exhaust frames below.
                if (speed < 90)
                {
                    currentFrame = 2;
                    additionalFrame = 15;
                }
                else
                {
                    currentFrame = 4;
                    additionalFrame = 3;
                }
            }
            if (action == Action.dying)
            {
                minVisibility = 0;
                if (headVisibility > 0)
                    headVisibility -= 0.07f;
                // An AI counts down from BodyDuration plus 30, so frame 8 shows for about 30
                // frames and frame 9 for the last BodyDuration frames; the player counts down from
                // 90 instead.
                if (wait > mainGame.preferences.BodyDuration)
                    currentFrame = 8;
                else
                {
                    spriteEffects = SpriteEffects.None;
                    currentFrame = 9;
                }

                // When the countdown reaches 1 the character is flagged for removal.
                if(wait <= 1)
                    remove = true;
            }
            if (currentFrame == 4 || currentFrame == 9)
                headFrame = 14;
            else
                headFrame = 0;
            // While moving fast, a new exhaust frame 10, 11 or 12 is picked every ten frames and
            // the previous pick stays in between; any other state shows frame 16.
            if (moving && currentFrame == 4)
            {
                if (waitFifth <= 0)
                {
                    fumesFrame = 10 + mainGame.randomNumbers[1].Next(3);
                    waitFifth = 10;
                }
            }
            else
                fumesFrame = 16;

            // Atan2 of the offset from the centre to the mouse gives the heading in radians, from
            // -π to π, with 0 pointing right.
            if (!isAI && health > 0)
            {
                location = new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2);
                float mouseX = Mouse.GetState().X - location.X;
                float mouseY = Mouse.GetState().Y - location.Y;
                rotation = (float)Math.Atan2(mouseY, mouseX);

                KeyboardState keyboard = Keyboard.GetState();

                // Holding W accelerates. After release the character coasts: Move adds 1 to speed
                // and the following line takes 2, so speed falls by one per frame (100 reaches 0
                // in about 100 frames), and every step shrinks with it.
                if (keyboard.IsKeyDown(Keys.W))
                {
                    moving = true;
                    if (action != Action.attack)
                        action = Action.walk;
                    Move(Direction.forward, 3f);
                }
                else if (speed <= 0)
                {
                    moving = false;
                    if (action == Action.walk)
                    {
                        action = Action.stand;
                    }
                }
                else
                {
                    moving = true;
                    action = Action.stand;
                    Move(Direction.forward, 3f);
                    speed -= 2f;
                }


                // An attack needs speed above 90, so the player must be near full momentum; a
                // slower press turns the attack action back into stand.
                if (Mouse.GetState().LeftButton == ButtonState.Pressed || Mouse.GetState().RightButton == ButtonState.Pressed)
                {
                    if (speed > 90)
                    {
                        if (action != Action.attack)
                        {
                            action = Action.attack;
                        }

                        // Left mouse turns from the flipped facing to the normal one and right
                        // mouse the other way. wait counts down at the top of Update and the flip
                        // happens on the frame it reads 1, so a left turn set to 30 lands 29
                        // frames later. Left wins when both buttons are held.
                        if (Mouse.GetState().LeftButton == ButtonState.Pressed)
                        {
                            if (spriteEffects == SpriteEffects.FlipHorizontally)
                            {
                                if (wait == 0)
                                {
                                    transition = true;
                                    wait = 30;
                                }
                                else if (wait == 1)
                                {
                                    spriteEffects = SpriteEffects.None;
                                    transition = false;
                                }
                            }
                        }
                        else if (Mouse.GetState().RightButton == ButtonState.Pressed)
                        {
                            if (spriteEffects == SpriteEffects.None)
                            {
                                if (wait == 0)
                                {
                                    transition = true;
                                    wait = 20;
                                }
                                else if (wait == 1)
                                {
                                    spriteEffects = SpriteEffects.FlipHorizontally;
                                    transition = false;
                                }
                            }
                        }
                        // During a turn only the transition frame shows. Otherwise Attack runs on
                        // every frame the button is held, and the enemy's recoil blocks repeat
                        // hits on it for 30 frames.
                        if (transition)
                        {
                            currentFrame = 5;
                        }
                        else
                        {
                            currentFrame = 6;
                            Attack();
                        }
                    }
                    else
                    {
                        if (action == Action.attack)
                            action = Action.stand;
                    }

                }
                else
                {
                    // Releasing both buttons cancels any turn and resets the facing to unflipped,
                    // so the next attack starts on the normal side.
                    if (speed > 0)
                        action = Action.walk;
                    else
                        action = Action.stand;
                    transition = false;
                    spriteEffects = SpriteEffects.None;
                }
            }
            else
            {
                //player is dead
                if (!isAI && health <= 0)
                {
                    // Setting health to -100 makes this branch run only once; wait 90 then drives
                    // the death frames and removal.
                    if (health > -50)
                    {
                        action = Action.dying;
                        moving = false;
                        wait = 90;
                        health = -100;
                    }
                }
                else
                if (isAI)
                {
                    //calculate direction towards the player
                    float X = location.X - mainGame.graphics.PreferredBackBufferWidth / 2;
                    // headRotation is the angle of the offset from the screen centre to this
                    // character.
                    float Y = location.Y - mainGame.graphics.PreferredBackBufferHeight / 2;
                    headRotation = (float)Math.Atan2(Y, X);

                    //moving for AI
                    moving = true;
                    // The AI cycle runs on waitFourth: a setup frame at -100 or below, circling
                    // while positive, a charge at 0, then a retreat at -50 until it is far enough
                    // away to start over.
                    if (health > 0)
                    {
                        if (waitFourth > 0)
                            waitFourth--;

                        // Setup copies the player's location into locationCircled, picks a
                        // direction with even odds, grants 240 circling frames and clears
                        // attackedOnce; the circling block below runs on this same frame.
                        if (waitFourth <= -100)
                        {
                            //AI initial circling around the player
                            Vector2 enemyLocation = new Vector2(0, 0);

                            if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
                            {
                                AncientCharacter player = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                                enemyLocation = player.location;
                            }
                            if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                            {
                                ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                                enemyLocation = player.location;
                            }
                            if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
                            {
                                FutureCharacter player = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                                enemyLocation = player.location;
                            }

                            locationCircled = enemyLocation;

                            Random random = new Random();
                            int number = random.Next(2);
                            if (number == 0)
                                clockwise = true;
                            else
                                clockwise = false;
                            waitFourth = 240;
                            attackedOnce = false;
                        }
                        else
                            if (waitFourth <= -25)
                            {
                                //AI after circling around the player will hide from him
                                float distanceBetween = 0;
                                Vector2 enemyLocation = new Vector2(0, 0);

                                if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
                                {
                                    AncientCharacter player = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                                    enemyLocation = player.location;
                                }
                                else
                                    if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                                    {
                                        ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                                        enemyLocation = player.location;
                                    }
                                    else
                                        if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
                                        {
                                            FutureCharacter player = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                                            enemyLocation = player.location;
                                        }

                                distanceBetween = Vector2.Distance(location, enemyLocation);

                                if (distanceBetween < 325)
                                    Move(Direction.forward, 2.5f);
                                else
                                    waitFourth = -125;
                            }
                            else
                                if (waitFourth <= 0)
                                {
                                    //AI attacks the player
                                    float distanceBetween = 0;
                                    Vector2 enemyLocation = new Vector2(0, 0);

                                    if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
                                    {
                                        AncientCharacter player = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                                        enemyLocation = player.location;
                                    }
                                    else
                                        if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                                        {
                                            ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                                            enemyLocation = player.location;
                                        }
                                        else
                                            if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
                                            {
                                                FutureCharacter player = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                                                enemyLocation = player.location;
                                            }

                                    distanceBetween = Vector2.Distance(location, enemyLocation);

                                    // The heading is aimed only on the first charge frame, while
                                    // action is still walk from circling, so the charge runs
                                    // straight. Atan2 of self minus player points away from the
                                    // player, and 165 degrees turns that to 15 degrees off a
                                    // straight line toward them.
                                    if (action != Action.attack)
                                    {
                                        float enemyX = location.X - enemyLocation.X;
                                        float enemyY = location.Y - enemyLocation.Y;
                                        rotation = (float)Math.Atan2(enemyY, enemyX) + MathHelper.ToRadians(165);
                                    }

                                    action = Action.attack;

                                    // A strike fires when closer than 90 with no hit yet this
                                    // cycle, or when the charge has carried it past 400, and
                                    // either way ends the charge. Attack itself only does damage
                                    // within 200 of the screen centre.
                                    if ((distanceBetween < 90f && !attackedOnce) || distanceBetween > 400f)
                                    {
                                        Attack();
                                        waitFourth = -50;
                                    }

                                    Move(Direction.forward, 2.5f);
                                    currentFrame = 6;
                                }

                        // Within 325 the heading is the outward angle plus or minus 91 degrees,
                        // just inside the tangent, so the path curls around the point. Outside it
                        // the AI heads straight back, and the increment cancels this frame's
                        // decrement so the 240 frames are spent only while in range.
                        if (waitFourth > 0)
                        {
                            float enemyX = location.X - locationCircled.X;
                            float enemyY = location.Y - locationCircled.Y;
                            float distanceBetween = Vector2.Distance(location, locationCircled);

                            if (distanceBetween < 325)
                            {
                                float circleAngle = 0;

                                if (clockwise)
                                    circleAngle = -91f;
                                else
                                    circleAngle = 91f;

                                rotation = (float)Math.Atan2(enemyY, enemyX) + MathHelper.ToRadians(circleAngle);
                                Move(Direction.forward, 2.5f);
                                action = Action.walk;
                            }
                            else
                            {
                                waitFourth++;
                                rotation = (float)Math.Atan2(enemyY, enemyX) + MathHelper.ToRadians(180);
                                Move(Direction.forward, 2.5f);
                                action = Action.walk;
                            }
                        }
                    }
                    else
                    {
                        // Health -100 marks the death as handled; wait of BodyDuration plus 30
                        // times the death frames.
                        if (health > -50)
                        {
                            action = Action.dying;
                            moving = false;
                            wait = mainGame.preferences.BodyDuration + 30;
                            health = -100;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The parameter speed is the step size and hides the field, which is reached as
        /// this.speed. A step is 2 × speed × preference multiplier, scaled by momentum: forward 3
        /// with multiplier 1 at rotation 0 and momentum 100 gives (6, 0), while a first call from
        /// rest, at momentum 1, gives (0.06, 0).
        /// </summary>
        public void Move(Direction direction, float speed)
        {
            Vector2 direction2D = new Vector2(0f, 0f);
            Vector2 movement = new Vector2(0f, 0f);
            float movementSpeed = 1f;
            if (!isAI)
                movementSpeed = mainGame.preferences.PlayerSpeed;
            else
                movementSpeed = mainGame.preferences.FutureSpeed;
            if(direction == Direction.forward || direction == Direction.backward)
            {
                direction2D.X = (float)(2.0 * Math.Cos(rotation) * speed * movementSpeed);
                direction2D.Y = (float)(2.0 * Math.Sin(rotation) * speed * movementSpeed);
            
                if (direction == Direction.forward)
                    movement = direction2D;
                if (direction == Direction.backward)
                    movement = -direction2D;
            }
            if(direction == Direction.right || direction == Direction.left)
            {
                // Sideways moves rotate (2, 0) by the heading plus 90 degrees, the same base
                // length of 2 as forward moves.
                direction2D = Vector2.Transform(new Vector2(2, 0), Matrix.CreateRotationZ(rotation + MathHelper.ToRadians(90)));
                if (direction == Direction.right)
                    movement = direction2D * speed * movementSpeed;
                if (direction == Direction.left)
                    movement = -direction2D * speed * movementSpeed;
            }


            // Each call raises momentum, whatever the direction and recoil included, so several
            // calls in one frame add up.
            this.speed++;
            if (this.speed > 100)
                this.speed = 100;

            movement *= (this.speed / 100f);

            // The player's location is reset to the centre each frame, so its movement builds up
            // in Game1.playerMovement instead.
            if (!isAI)
                mainGame.playerMovement += movement;
            else
                location += movement;
        }

        /// <summary>
        /// The strike point sits 70 units to one side of the heading: rotating (0, 70) by angle θ
        /// gives (-70 sinθ, 70 cosθ), and the flipped facing uses the opposite side. An AI strike
        /// ignores this point and measures from its own location.
        /// </summary>
        public void Attack()
        {
            Vector2 attackLocation = new Vector2(0, 0);
            if (spriteEffects == SpriteEffects.None)
                attackLocation += Vector2.Transform(new Vector2(0, 70), Matrix.CreateRotationZ(rotation));
            else
                if (spriteEffects == SpriteEffects.FlipHorizontally)
                    attackLocation += Vector2.Transform(new Vector2(0, -70), Matrix.CreateRotationZ(rotation));


            //checking for collision with an enemy when the attack finishes
            if (!isAI)
            {
                // The strike point is moved to screen coordinates around the centre. The first AI
                // within 50 of it that is neither dying nor recoiling loses 5 health and recoils
                // for 30 frames, and the loop then stops, so one call hits at most one enemy.
                attackLocation += new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2);
                for (int i = 0; i < mainGame.characterList.Count(); i++)
                {
                    if (mainGame.characterList[i].isAI)
                    {
                        Vector2 enemyLocation = new Vector2(0, 0);
                        Action enemyAction = Action.stand;
                        bool enemyRecoil = false;

                        if (mainGame.characterList[i].characterType == CharacterType.ancient)
                        {
                            AncientCharacter enemy = mainGame.characterList[i] as AncientCharacter;
                            enemyLocation = enemy.location;
                            enemyAction = enemy.action;
                            enemyRecoil = enemy.recoil;
                        }
                        if (mainGame.characterList[i].characterType == CharacterType.modern)
                        {
                            ModernCharacter enemy = mainGame.characterList[i] as ModernCharacter;
                            enemyLocation = enemy.location;
                            enemyAction = enemy.action;
                            enemyRecoil = enemy.recoil;
                        }
                        if (mainGame.characterList[i].characterType == CharacterType.future)
                        {
                            FutureCharacter enemy = mainGame.characterList[i] as FutureCharacter;
                            enemyLocation = enemy.location;
                            enemyAction = enemy.action;
                            enemyRecoil = enemy.recoil;
                        }

                        float distanceBetween = Vector2.Distance(attackLocation, enemyLocation);

                        if (distanceBetween <= 50 && enemyAction != Action.dying && !enemyRecoil)
                        {
                            if (mainGame.characterList[i].characterType == CharacterType.ancient)
                            {
                                AncientCharacter enemy = mainGame.characterList[i] as AncientCharacter;
                                enemy.recoil = true;
                                enemy.waitThird = 30;
                                enemy.health -= 5;
                            }
                            // Modern characters time their recoil with waitFifth, the others here
                            // with waitThird.
                            if (mainGame.characterList[i].characterType == CharacterType.modern)
                            {
                                ModernCharacter enemy = mainGame.characterList[i] as ModernCharacter;
                                enemy.recoil = true;
                                enemy.waitFifth = 30;
                                enemy.health -= 5;
                            }
                            if (mainGame.characterList[i].characterType == CharacterType.future)
                            {
                                FutureCharacter enemy = mainGame.characterList[i] as FutureCharacter;
                                enemy.recoil = true;
                                enemy.waitThird = 30;
                                enemy.health -= 5;
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                // The AI hits when its own location is within 200 of the screen centre, where the
                // player stays, dealing 1 damage and setting the player's timer to 30 without
                // setting recoil.
                Vector2 enemyLocation = new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2);
                float distanceBetween = Vector2.Distance(location, enemyLocation);

                if (distanceBetween <= 200)
                {
                    if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
                    {
                        AncientCharacter enemy = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;

                        // A blocking ancient player takes damage only when
                        // FacingOppositeDirections returns true.
                        if (enemy.action != Action.block || (enemy.action == Action.block && FacingOppositeDirections()))
                        {
                            enemy.waitThird = 30;
                            enemy.health--;
                        }
                    }
                    else
                        if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                        {
                            ModernCharacter enemy = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                            enemy.waitFifth = 30;
                            enemy.health--;
                        }
                        else
                            if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
                            {
                                FutureCharacter enemy = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                                enemy.waitThird = 30;
                                enemy.health--;
                            }

                    // Set whenever the AI was in range, even if a block stopped the damage, so the
                    // close-range trigger in Update stays off for the rest of the cycle.
                    attackedOnce = true;
                }
            }
        }

        /// <summary>
        /// Compares this character's heading, reversed by 180 degrees, with the player's heading,
        /// both in degrees within 0 to 360, and returns true when they differ by at least 90
        /// degrees the short way round. For a player of any other type the player heading stays 0.
        /// </summary>
        public bool FacingOppositeDirections()
        {
            float currentRotation = MathHelper.ToDegrees(rotation);
            float enemyRotation = 0;

            if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
            {
                AncientCharacter player = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                enemyRotation = MathHelper.ToDegrees(player.rotation);
            }
            else
                if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                {
                    ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                    enemyRotation = MathHelper.ToDegrees(player.rotation);
                }

            //flipping
            if (currentRotation < 0)
                currentRotation = ((currentRotation * -1) - 180) * (-1) + 180;
            if (enemyRotation < 0)
                enemyRotation = ((enemyRotation * -1) - 180) * (-1) + 180;

            // The heading is reversed here: 300 becomes 480 and wraps to 120, while exactly 360 is
            // left as it is.
            currentRotation += 180;
            if (currentRotation > 360)
                currentRotation -= 360;

            float difference = 0;
            if (currentRotation < enemyRotation)
                difference = enemyRotation - currentRotation;
            else
                if (enemyRotation < currentRotation)
                    difference = currentRotation - enemyRotation;
            // A gap of more than half a turn is measured the short way round, across 0/360.
            if (difference > 180)
                difference = 360 - difference;

            bool facesOppositeDirection = true;
            // With this heading at 300 (reversed to 120) and the player at 10 the difference is
            // 110, giving true; with the player at 100 it is 20, giving false.
            if (difference < 90)
                facesOppositeDirection = false;

            // The second check uses the reversed heading without wrapping and without the
            // short-way fold: 300 + 180 = 480 against 10 gives 470, which keeps true. The
            // difference is never negative, so multiplying by its sign leaves it as it is.
            if (facesOppositeDirection)
            {
                currentRotation = MathHelper.ToDegrees(rotation);
                if (currentRotation < 0)
                    currentRotation = ((currentRotation * -1) - 180) * (-1) + 180;
                currentRotation += 180;

                if (currentRotation < enemyRotation)
                    difference = enemyRotation - currentRotation;
                else
                    if (enemyRotation < currentRotation)
                        difference = currentRotation - enemyRotation;
                difference *= Math.Sign(difference);
                if (difference < 90)
                    facesOppositeDirection = false;
            }

            return facesOppositeDirection;
        }
    }
}
