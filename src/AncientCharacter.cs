/*
 * Drives one sword-and-shield fighter, either the player or an enemy, through a per-frame Update.
 * Update counts down its timers, picks animation frames from them, then reads the mouse and
 * keyboard or runs a simple chase-and-strike AI. The player never moves its own location: it is
 * pinned to the screen centre, and Move adds to the game's shared playerMovement instead, while
 * enemies move their own location. Attack is fired from inside the attack animation and reaches
 * other characters through the game's characterList, casting each entry by its characterType.
 * FacingOppositeDirections uses the same lookup to compare this character's heading with that of
 * the player at playerIndex.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Constant_Through_the_Ages
{
    public class AncientCharacter : ICharacter
    {
        Game1 mainGame;
        /// <summary>
        /// Current state; each Update reads it to choose frames, and the input or AI branch
        /// rewrites it.
        /// </summary>
        public Action action;

        public Vector2 location;
        public int health = 0;
        public float rotation = 0.0f;
        public int currentFrame = 0;
        /// <summary>
        /// Leg overlay frame: 9 to 11 while walking, 12 when still.
        /// </summary>
        public int additionalFrame = 0;
        /// <summary>
        /// The AI only chooses to raise its shield while this is above zero.
        /// </summary>
        public int shieldDurability = 5;
        public SpriteEffects spriteEffects;
        /// <summary>
        /// Main countdown, decremented once per Update; its value picks the attack, walk and dying
        /// frames, and it fires the sword hit at 17.
        /// </summary>
        public int wait = 0;
        /// <summary>
        /// Leg cycle counter that loops from 45 down while walking, driving additionalFrame.
        /// </summary>
        int waitSecond = 0;
        /// <summary>
        /// Recoil countdown; the character is pushed backward every frame while it is positive.
        /// </summary>
        public int waitThird = 0;
        /// <summary>
        /// Set once the dying countdown runs out.
        /// </summary>
        public bool remove = false;
        public bool walking = false;
        public bool recoil = false;

        /// <summary>
        /// Mouse state from the previous Update, so a left click starts only one attack per press.
        /// </summary>
        MouseState oldMouse;
        bool isCharAI;
        /// <summary>
        /// Only the player branch of the constructor sets this; enemies leave it at 0.
        /// </summary>
        public int maxHealth;

        /// <summary>
        /// The player starts at the screen centre with PlayerHealth. An enemy gets a random spot
        /// and 5 times AncientHealth, so an AncientHealth of 3 gives 15 health, or three player
        /// hits of 5.
        /// </summary>
        public AncientCharacter(Game1 game, bool AI)
        {
            spriteEffects = SpriteEffects.None;
            action = Action.stand;
            mainGame = game;
            isCharAI = AI;

            if (!(AI))
            {
                maxHealth = mainGame.preferences.PlayerHealth;
                location = new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2,
                    mainGame.graphics.PreferredBackBufferHeight / 2);
                health = maxHealth;
            }
            else
            {
                location = mainGame.GetRandomLocation();
                health = (int)(5 * mainGame.preferences.AncientHealth);
            }
        }

        public void Update()
        {
            #region counters
            // Timers are decremented before any frame is chosen, so a timer set to 30 is read as
            // 29 on the next Update.
            if (wait > 0) wait--;
            if (waitSecond > 0) waitSecond--;
            if (waitThird > 0) waitThird--;
            if (waitThird <= 0) recoil = false;

            // Recoil pushes back at half speed until waitThird reaches zero.
            if (recoil) Move(Direction.backward, 0.5f);
            #endregion

            #region animations
            // Attack timeline from wait 30: wait 29 to 26 shows frame 0, 25 to 18 frame 1, 17 to
            // 11 frame 2, and at 1 the character returns to stand.
            if (action == Action.attack)
            {
                if (wait > 25) currentFrame = 0;
                else if (wait > 17) currentFrame = 1;
                else if (wait > 10)
                {
                    // The else-if chain sends wait 17 here, so the hit lands exactly once per
                    // swing, on the first frame of the strike pose.
                    if (wait == 17)
                        Attack();
                    currentFrame = 2;
                }

                if (wait <= 1)
                {
                    currentFrame = 0;
                    action = Action.stand;
                }
                else if (!isAI && (Keyboard.GetState().IsKeyUp(Keys.S) && Keyboard.GetState().IsKeyDown(Keys.Q)))
                {
                    Move(Direction.forward, 1);
                }
            }

            // Leg cycle: 45 to 35 gives frame 9, 34 to 24 frame 11, 23 to 13 frame 10, 12 to 2
            // keeps 10, then the counter restarts at 45.
            if (walking)
            {
                if (waitSecond > 34)
                    additionalFrame = 9;
                else if (waitSecond > 23)
                    additionalFrame = 11;
                else if (waitSecond > 12)
                    additionalFrame = 10;
                if (waitSecond <= 1)
                    waitSecond = 45;
            }
            else
                additionalFrame = 12;

            // The walk body cycle uses the same 45-step bands, with frames 4, 3, 4 and 5.
            if (action == Action.walk)
            {
                if (wait > 34)
                {
                    currentFrame = 4;
                    // At 35 the body timer snaps to the leg timer so that body and legs stay in
                    // step.
                    if (wait == 35 && wait != waitSecond)
                        wait = waitSecond;
                }
                else if (wait > 23)
                    currentFrame = 3;
                else if (wait > 12)
                    currentFrame = 4;
                else if (wait > 1)
                    currentFrame = 5;
                if (wait <= 1)
                    wait = 45;
            }

            // Frame 7 shows while wait is above BodyDuration. On the Update where wait equals
            // BodyDuration the body gets a random look: the roll of 0 to 2 flips it horizontally,
            // flips it vertically or leaves it as is. Frame 8 then shows until wait reaches 1 and
            // the character is flagged for removal.
            if (action == Action.dying)
            {
                if (wait > mainGame.preferences.BodyDuration)
                    currentFrame = 7;
                else
                {
                    if (wait == mainGame.preferences.BodyDuration)
                    {
                        int flip = mainGame.randomNumbers[0].Next(3);
                        if (flip == 0)
                            spriteEffects = SpriteEffects.FlipHorizontally;
                        else if (flip == 1)
                            spriteEffects = SpriteEffects.FlipVertically;
                    }
                    currentFrame = 8;
                }
                if (wait <= 1)
                    remove = true;
            }

            if (action == Action.stand)
                currentFrame = 0;
            #endregion

            if (!(isAI) && health > 0)
            {
                // The player is re-pinned to the screen centre every Update; its travel goes into
                // playerMovement.
                location = new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2,
                    mainGame.graphics.PreferredBackBufferHeight / 2);

                //rotation
                float diffX = Mouse.GetState().X - location.X;
                float diffY = Mouse.GetState().Y - location.Y;
                // Atan2 of the offset to the cursor gives a heading in radians from -pi to pi,
                // with 0 pointing right on screen.
                rotation = (float)Math.Atan2(diffY, diffX);

                //mouse input
                MouseState newMouse = Mouse.GetState();
                // Attacks start only on a new press, pressed now and released last Update, and
                // never while a swing is running.
                if (newMouse.LeftButton == ButtonState.Pressed && action != Action.attack && oldMouse.LeftButton == ButtonState.Released)
                {
                    action = Action.attack;
                    wait = 30;
                }
                else if (newMouse.RightButton == ButtonState.Pressed && action != Action.attack)
                {
                    // A held right button blocks with frame 6. Releasing it drops back to stand on
                    // the next Update unless movement keys switch to walk.
                    action = Action.block;
                    currentFrame = 6;
                }
                else if (action != Action.attack)
                    action = Action.stand;

                //keyboard input
                KeyboardState keyboard = Keyboard.GetState();
                if (keyboard.IsKeyDown(Keys.W) || keyboard.IsKeyDown(Keys.S) || keyboard.IsKeyDown(Keys.A) || keyboard.IsKeyDown(Keys.D))
                {
                    walking = true;
                    // Attack and block keep their state while moving; only stand becomes walk.
                    if (!(action == Action.attack || action == Action.block))
                        action = Action.walk;
                    if (action == Action.stand)
                    {
                        wait = 45;
                        waitSecond = 45;
                    }
                    // Keys are tested independently, so W and D together move the player
                    // diagonally at the combined rate.
                    if (keyboard.IsKeyDown(Keys.W))
                        Move(Direction.forward, 1);
                    if (keyboard.IsKeyDown(Keys.S))
                        Move(Direction.backward, 1);
                    if (keyboard.IsKeyDown(Keys.D))
                        Move(Direction.right, 1);
                    if (keyboard.IsKeyDown(Keys.A))
                        Move(Direction.left, 1);
                }
                else
                {
                    // Releasing all movement keys ends a walk but leaves attack or block alone.
                    walking = false;
                    if (action == Action.walk)
                    {
                        action = Action.stand;
                    }
                }
            }
            else if (!isAI && health <= 0)
            {
                // Health is then set to -100, so this start-dying step runs once; the health > -50
                // test keeps it from restarting the 90-step countdown.
                if (health > -50)
                {
                    action = Action.dying;
                    walking = false;
                    wait = 90;
                    health = -100;
                }
            }
            else if (isAI)
            {
                #region mob AI

                if (health > 0)
                {
                    //locate player
                    bool playerDead = false;
                    // The player entry is cast by its characterType to read its health.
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
                    
                    // Enemies aim at the screen centre, which is where the player is always drawn.
                    float diffX = mainGame.graphics.PreferredBackBufferWidth / 2 - location.X;
                    float diffY = mainGame.graphics.PreferredBackBufferHeight / 2 - location.Y;
                    if (!playerDead)
                    {
                        
                        rotation = (float)Math.Atan2(diffY, diffX);

                        float playerDistance = Vector2.Distance(location, new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2, mainGame.graphics.PreferredBackBufferHeight / 2));
                        // Within 50 pixels the enemy stops walking and starts a 30-step swing.
                        if (playerDistance <= 50 && action != Action.attack)
                        {
                            action = Action.attack;
                            wait = 30;
                            walking = false;
                        }
                        else if (action != Action.attack && !(FacingOppositeDirections()) && mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                        {
                            ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                            if (player.action == Action.attack || player.action == Action.aim)
                            {
                                if (shieldDurability > 0)
                                {
                                    // While the player attacks or aims, each Update has a 1 in 45
                                    // chance of raising the shield; with no durability left the
                                    // enemy stands instead.
                                    if (mainGame.randomNumbers[0].Next(45) == 3)
                                    {
                                        action = Action.block;
                                        currentFrame = 6;
                                    }
                                }
                                else
                                    action = Action.stand;
                            }
                            else
                            {
                                // Once the player stops, a raised shield has a 1 in 30 chance per
                                // Update of being lowered.
                                if (action == Action.block)
                                {
                                    if (mainGame.randomNumbers[0].Next(30) == 3)
                                        action = Action.stand;
                                }
                            }
                        }
                        else
                        {
                            // In every other case a raised shield is dropped.
                            if (action == Action.block && action != Action.attack)
                                action = Action.stand;
                        }
                        

                        // Beyond 50 pixels the enemy keeps closing in at half speed. Walk restarts
                        // its 45-step cycle only when coming from stand, so a blocking enemy
                        // advances behind its shield.
                        if (action != Action.attack && playerDistance >= 50)
                        {
                            if (!(action == Action.walk || action == Action.block))
                            {
                                wait = 45;
                                action = Action.walk;
                            }
                            walking = true;
                            Move(Direction.forward, 0.5f);
                        }
                        else
                            walking = false;
                    }
                    else
                    {
                        action = Action.walk;
                        // With the player dead, the heading is turned 180 degrees so the enemy
                        // walks away from the centre.
                        rotation = (float)Math.Atan2(diffY, diffX) + MathHelper.ToRadians(180);
                        Move(Direction.forward, 0.5f);
                        walking = true;
                    }
                }
                else
                {
                    if (health > -50)
                    {
                        action = Action.dying;
                        walking = false;
                        // Enemies keep their body 30 steps longer than BodyDuration, so frame 7
                        // shows for 30 steps before the flip and frame 8.
                        wait = mainGame.preferences.BodyDuration + 30;
                        health = -100;
                    }
                }
                #endregion
            }

            // Stored on every Update, for enemies too, so the next player Update can detect a
            // fresh click.
            oldMouse = Mouse.GetState();
        }

        /// <summary>
        /// Speed scales the step and charSpeed comes from the preferences. Forward moves 2 * cos
        /// and 2 * sin of rotation, so rotation 0 with speed 0.5 and charSpeed 1 moves (1, 0).
        /// </summary>
        public void Move(Direction direction, float speed)
        {
            Vector2 movementAmount = new Vector2(0, 0);
            Vector2 charMovement = new Vector2(0, 0);

            float charSpeed = 1;

            if (!isAI)
                charSpeed = mainGame.preferences.PlayerSpeed;
            else
                charSpeed = mainGame.preferences.AncientSpeed;

            if (direction == Direction.forward || direction == Direction.backward)
            {
                movementAmount.X = (float)(2 * Math.Cos(rotation) * speed * charSpeed);
                movementAmount.Y = (float)(2 * Math.Sin(rotation) * speed * charSpeed);

                if (direction == Direction.forward)
                    charMovement = movementAmount;
                if (direction == Direction.backward)
                    charMovement = -movementAmount;
            }

            if (direction == Direction.right || direction == Direction.left)
            {
                // Sideways steps rotate (2, 0) by the heading plus 90 degrees. At heading 0 this
                // gives (0, 2), which is screen-down, to the character's right since screen Y
                // grows downward.
                movementAmount = Vector2.Transform(new Vector2(2, 0), Matrix.CreateRotationZ(rotation + MathHelper.ToRadians(90)));
                if (direction == Direction.right)
                    charMovement = movementAmount * speed * charSpeed;
                if (direction == Direction.left)
                    charMovement = -movementAmount * speed * charSpeed;
            }

            // The player's step is accumulated in the game for it to apply; an enemy's step
            // changes its location at once.
            if (!isAI)
                mainGame.playerMovement += charMovement;
            else
                location += charMovement;
        }

        /// <summary>
        /// Measures from a sword tip placed 20 pixels along the heading. The player's swing can
        /// hurt AI characters, and an enemy's swing can hurt only the player.
        /// </summary>
        public void Attack()
        {
            Vector2 swordTipMovement = new Vector2(0, 0);
            swordTipMovement += Vector2.Transform(new Vector2(20, 0), Matrix.CreateRotationZ(rotation));

            if(!isAI)
            {
                // For the player the tip is relative to the screen centre, where the player is
                // drawn.
                swordTipMovement += new Vector2(mainGame.graphics.PreferredBackBufferWidth / 2,
                    mainGame.graphics.PreferredBackBufferHeight / 2);
                // Each AI entry is checked in list order, and the first one that is not dying and
                // lies within 60 pixels of the tip loses 5 health.
                for (int x = 0; x < mainGame.characterList.Count(); x++)
                {
                    if(mainGame.characterList[x].isAI)
                    {
                        Vector2 targetLocation = new Vector2(0, 0);
                        Action targetAction = Action.stand;
                        if (mainGame.characterList[x].characterType == CharacterType.ancient)
                        {
                            AncientCharacter target = mainGame.characterList[x] as AncientCharacter;
                            targetLocation = target.location;
                            targetAction = target.action;
                        }
                        else if (mainGame.characterList[x].characterType == CharacterType.modern)
                        {
                            ModernCharacter target = mainGame.characterList[x] as ModernCharacter;
                            targetLocation = target.location;
                            targetAction = target.action;
                        }
                        else if (mainGame.characterList[x].characterType == CharacterType.future)
                        {
                            FutureCharacter target = mainGame.characterList[x] as FutureCharacter;
                            targetLocation = target.location;
                            targetAction = target.action;
                        }
                        float distanceToMob = Vector2.Distance(swordTipMovement, targetLocation);
                        if (distanceToMob <= 60 && targetAction != Action.dying)
                        {
                            if (mainGame.characterList[x].characterType == CharacterType.ancient)
                            {
                                AncientCharacter target = mainGame.characterList[x] as AncientCharacter;
                                target.health -= 5;
                            }
                            else if (mainGame.characterList[x].characterType == CharacterType.modern)
                            {
                                ModernCharacter target = mainGame.characterList[x] as ModernCharacter;
                                target.health -= 5;
                            }
                            else if (mainGame.characterList[x].characterType == CharacterType.future)
                            {
                                FutureCharacter target = mainGame.characterList[x] as FutureCharacter;
                                target.health -= 5;
                            }
                            // The break means one swing damages at most one enemy, the earliest in
                            // the list.
                            break;
                        }
                    }
                }
            }
            else
            {
                // If the player's type matches none of the branches, the distance stays 0 and the
                // check below passes.
                float distanceToPlayer = 0;
                if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
                {
                    AncientCharacter player = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                    // The tip is 20 pixels ahead of this enemy, and the swing lands only if the
                    // player is within 100 pixels of it.
                    swordTipMovement += location;
                    distanceToPlayer = Vector2.Distance(swordTipMovement, player.location);
                }
                else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                {
                    ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                    swordTipMovement += location;
                    distanceToPlayer = Vector2.Distance(swordTipMovement, player.location);
                }
                else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
                {
                    FutureCharacter player = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                    swordTipMovement += location;
                    distanceToPlayer = Vector2.Distance(swordTipMovement, player.location);
                }

                // An enemy hit costs the player 1 health, against 5 for a player's hit on an
                // enemy.
                if (distanceToPlayer <= 100)
                {
                    if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
                    {
                        AncientCharacter player = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                        // This reduces to: damage unless the player is blocking and
                        // FacingOppositeDirections, called on this attacker, returns false.
                        if (!(player.action == Action.block && !(player.action == Action.block && FacingOppositeDirections())))
                            player.health -= 1;
                    }
                    else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
                    {
                        ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                        player.health -= 1;
                    }
                    else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
                    {
                        FutureCharacter player = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                        player.health -= 1;
                    }
                }
            }
        }

        #region interface implementation
        /// <summary>
        /// Fixed for this class; other code casts ICharacter entries to AncientCharacter by
        /// checking this value.
        /// </summary>
        public CharacterType characterType
        {
            get
            {
                return CharacterType.ancient;
            }
        }

        public bool isAI
        {
            get
            {
                return isCharAI;
            }
        }

        public Texture2D characterAtlas
        {
            // The texture is requested through the game's ContentManager, which returns its
            // already-loaded copy on later calls.
            get { return mainGame.Content.Load<Texture2D>("AncientAtlas"); }
        }

        /// <summary>
        /// Returns false when this character's heading, turned by 180 degrees, is within 90 degrees
        /// of the player's heading, as for two characters looking straight at each other. The enemy
        /// AI only considers blocking when this returns false.
        /// </summary>
        public bool FacingOppositeDirections()
        {
            float ownRotationDegrees = MathHelper.ToDegrees(rotation);
            float playerRotationDegrees = 0;
            if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.ancient)
            {
                AncientCharacter player = mainGame.characterList[mainGame.playerIndex] as AncientCharacter;
                playerRotationDegrees = MathHelper.ToDegrees(player.rotation);
            }
            else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.modern)
            {
                ModernCharacter player = mainGame.characterList[mainGame.playerIndex] as ModernCharacter;
                playerRotationDegrees = MathHelper.ToDegrees(player.rotation);
            }
            else if (mainGame.characterList[mainGame.playerIndex].characterType == CharacterType.future)
            {
                FutureCharacter player = mainGame.characterList[mainGame.playerIndex] as FutureCharacter;
                playerRotationDegrees = MathHelper.ToDegrees(player.rotation);
            }

            if (ownRotationDegrees < 0)
                ownRotationDegrees = ((((ownRotationDegrees * (-1)) - 180) * (-1)) + 180);
            if (playerRotationDegrees < 0)
                playerRotationDegrees = ((((playerRotationDegrees * (-1)) - 180) * (-1)) + 180);

            // Example: an own heading of -90 becomes 270, then 450, wrapped to 90. A player
            // heading of 90 then gives a difference of 0, so the result is false.
            ownRotationDegrees += 180;
            if (ownRotationDegrees > 360)
                ownRotationDegrees -= 360;

            // Equal headings leave the difference at 0.
            float rotationDifference = 0;
            if (ownRotationDegrees < playerRotationDegrees)
                rotationDifference = playerRotationDegrees - ownRotationDegrees;
            else if (playerRotationDegrees < ownRotationDegrees)
                rotationDifference = ownRotationDegrees - playerRotationDegrees;
            // A gap of more than half a turn is measured the short way round, across 0/360.
            if (rotationDifference > 180)
                rotationDifference = 360 - rotationDifference;

            bool facingOpposite = true;
            if (rotationDifference < 90)
                facingOpposite = false;

            // A second pass recomputes the gap without wrapping above 360 and without the
            // short-way rule, and turns a true result false if that raw gap is under 90.
            if (facingOpposite)
            {
                ownRotationDegrees = MathHelper.ToDegrees(rotation);
                if (ownRotationDegrees < 0)
                    ownRotationDegrees = ((((ownRotationDegrees * (-1)) - 180) * (-1)) + 180);

                ownRotationDegrees += 180;

                if (ownRotationDegrees < playerRotationDegrees)
                    rotationDifference = playerRotationDegrees - ownRotationDegrees;
                else if (playerRotationDegrees < ownRotationDegrees)
                    rotationDifference = ownRotationDegrees - playerRotationDegrees;

                rotationDifference *= Math.Sign(rotationDifference);

                if (rotationDifference < 90)
                    facingOpposite = false;
            }

            return facingOpposite;
        }

        #endregion
    }
}

#region enums
/// <summary>
/// Action is the shared state machine for all character types; aim is only read here to decide
/// whether an enemy should block a modern player.
/// </summary>
public enum Action { stand, walk, attack, block, aim, dying };
public enum Direction { forward, backward, right, left };
#endregion
