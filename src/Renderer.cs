/*
 * Draws one frame of the scene. The grass tiles are drawn first, then the characters in two
 * passes: defeated ones (health at or below zero) before living ones, so the living end up on top.
 * Each character type is assembled from layers cut out of its sprite atlas by Frame, which splits
 * an atlas into five columns and a given number of rows. Every draw call is wrapped in its own
 * Begin/End pair. DrawHealth is a separate call that covers the screen with an overlay, which
 * grows more opaque as health falls.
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
    public class Renderer
    {
        /// <summary>
        /// Set by Draw and DrawHealth; the private draw methods use it, so they work only after one
        /// of those two has stored a batch.
        /// </summary>
        SpriteBatch spriteBatch;

        /// <summary>
        /// Chooses a drawing routine from characterType, which must match the character's concrete
        /// class for the cast to produce an object.
        /// </summary>
        public void Draw(SpriteBatch SpriteBatch, List<ICharacter> characters, List<Vector2> grassLocations, Game1 game)
        {
            spriteBatch = SpriteBatch;
            // ContentManager caches assets by name, so loading the texture every frame returns the
            // already loaded texture after the first call.
            DrawBackground(grassLocations, game.Content.Load<Texture2D>("Grass"));
            // The first pass draws only characters with health at or below zero; the second pass
            // at the loop below draws the rest afterwards, so in overlapping areas they cover the
            // defeated ones.
            for (int i = 0; i < characters.Count(); i++)
            {
                if (characters[i].characterType == CharacterType.ancient)
                {
                    AncientCharacter c = characters[i] as AncientCharacter;
                    if (c.health <= 0) DrawAncient(c);
                }
                else if (characters[i].characterType == CharacterType.modern)
                {
                    ModernCharacter c = characters[i] as ModernCharacter;
                    if (c.health <= 0) DrawModern(c);
                }
                else if (characters[i].characterType == CharacterType.future)
                {
                        FutureCharacter c = characters[i] as FutureCharacter;
                        if (c.health <= 0) DrawFuture(c);
                }
            }
            for (int i = 0; i < characters.Count(); i++)
            {
                if (characters[i].characterType == CharacterType.ancient)
                {
                    AncientCharacter c = characters[i] as AncientCharacter;
                    if (c.health > 0) DrawAncient(c);
                }
                else if (characters[i].characterType == CharacterType.modern)
                {
                    ModernCharacter c = characters[i] as ModernCharacter;
                    if (c.health > 0) DrawModern(c);
                }
                else if (characters[i].characterType == CharacterType.future)
                {
                    FutureCharacter c = characters[i] as FutureCharacter;
                    if (c.health > 0) DrawFuture(c);
                }
            }
        }

        /// <summary>
        /// Computes health as a ratio of maxHealth, for example 30 of 100 gives 0.3 and an overlay
        /// tint of White times 0.7. If charType matches no branch, health stays 0 and the overlay
        /// is drawn at full strength.
        /// </summary>
        public void DrawHealth(SpriteBatch SpriteBatch, Game1 game, CharacterType charType, ICharacter character)
        {
            spriteBatch = SpriteBatch; float health=0;
            if(charType==CharacterType.ancient)
            {
                AncientCharacter c = character as AncientCharacter;
                health = (float)c.health / (float)c.maxHealth;
            }
            else if(charType==CharacterType.modern)
            {
                ModernCharacter c = character as ModernCharacter;
                health = (float)c.health / (float)c.maxHealth;
            }
            else if(charType==CharacterType.future)
            {                
                FutureCharacter c = character as FutureCharacter;
                health = (float)c.health / (float)c.maxHealth;
            }
            Texture2D hurtOverlay = game.Content.Load<Texture2D>("HurtScreen");
            spriteBatch.Begin();
            // The rectangle starts 30 pixels before the top-left corner and is 80 wider and 60
            // taller than the back buffer, so it runs 50 pixels past the right edge and 30 past
            // the bottom edge.
            spriteBatch.Draw(hurtOverlay,new Rectangle(-30,-30,game.graphics.PreferredBackBufferWidth+80,game.graphics.PreferredBackBufferHeight+60),Color.White*(1-health));
            spriteBatch.End();
        }

        /// <summary>
        /// Draws each tile unrotated and untinted at its stored top-left position, one Begin/End
        /// batch per tile.
        /// </summary>
        public void DrawBackground(List <Vector2> grassLocations, Texture2D image)
        {
            for (int i = 0; i < grassLocations.Count(); i++)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(image, grassLocations[i], Color.White);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Draws the legs frame (additionalFrame) under the body frame (currentFrame) from a
        /// three-row atlas. Both are rotated a quarter turn beyond character.rotation around their
        /// own centres, so location is the sprite's centre.
        /// </summary>
        private void DrawAncient(AncientCharacter character)
        {
            spriteBatch.Begin();
            if (character.walking)
            {
                Vector2 legsOffset = new Vector2(0, 0);
                if (character.action == Action.block)
                {
                    // While blocking, the legs are moved 8 pixels against the facing direction.
                    // For example, rotation 0 gives an offset of (8,0), and the legs are drawn 8
                    // pixels left of location.
                    legsOffset.X = (float)(8 * Math.Cos(character.rotation));
                    legsOffset.Y = (float)(8 * Math.Sin(character.rotation));
                }
                // The legs are never flipped; only the body layer below uses
                // character.spriteEffects.
                spriteBatch.Draw(character.characterAtlas, new Rectangle((int)character.location.X - (int)legsOffset.X, (int)character.location.Y - (int)legsOffset.Y, Frame(character.characterAtlas, character.additionalFrame, 3).Width, Frame(character.characterAtlas, character.additionalFrame, 3).Height), Frame(character.characterAtlas, character.additionalFrame, 3), Color.White, character.rotation + MathHelper.ToRadians(90), new Vector2(Frame(character.characterAtlas, character.additionalFrame, 3).Width / 2, Frame(character.characterAtlas, character.additionalFrame, 3).Height / 2), SpriteEffects.None, 1);
            }
            spriteBatch.Draw(character.characterAtlas, new Rectangle((int)character.location.X, (int)character.location.Y, Frame(character.characterAtlas, character.currentFrame, 3).Width, Frame(character.characterAtlas, character.currentFrame, 3).Height), Frame(character.characterAtlas, character.currentFrame, 3), Color.White, character.rotation + MathHelper.ToRadians(90), new Vector2(Frame(character.characterAtlas, character.currentFrame, 3).Width / 2, Frame(character.characterAtlas, character.currentFrame, 3).Height / 2), character.spriteEffects, 1);
            spriteBatch.End();
        }

        private void DrawModern(ModernCharacter character)
        {
            spriteBatch.Begin();
            // The atlas has two rows. The legs share the body's position with no offset.
            if (character.walking) spriteBatch.Draw(character.characterAtlas, new Rectangle((int)character.location.X, (int)character.location.Y, Frame(character.characterAtlas, character.additionalFrame, 2).Width, Frame(character.characterAtlas, character.additionalFrame, 2).Height), Frame(character.characterAtlas, character.additionalFrame, 2), Color.White, character.rotation + MathHelper.ToRadians(90), new Vector2(Frame(character.characterAtlas, character.additionalFrame, 2).Width / 2, Frame(character.characterAtlas, character.additionalFrame, 2).Height / 2), SpriteEffects.None, 1);
            spriteBatch.Draw(character.characterAtlas, new Rectangle((int)character.location.X, (int)character.location.Y, Frame(character.characterAtlas, character.currentFrame, 2).Width, Frame(character.characterAtlas, character.currentFrame, 2).Height), Frame(character.characterAtlas, character.currentFrame, 2), Color.White, character.rotation + MathHelper.ToRadians(90), new Vector2(Frame(character.characterAtlas, character.currentFrame, 2).Width / 2, Frame(character.characterAtlas, character.currentFrame, 2).Height / 2), character.spriteEffects, 1);
            // Bullets go in the same batch after the body, so they appear above it. Each one uses
            // its whole image as the source and is rotated about its centre.
            foreach (Bullet bullet in character.bulletList) spriteBatch.Draw(bullet.bulletImage, new Rectangle((int)bullet.location.X, (int)bullet.location.Y, bullet.bulletImage.Width, bullet.bulletImage.Height), new Rectangle(0, 0, bullet.bulletImage.Width, bullet.bulletImage.Height), Color.White, bullet.rotation, new Vector2(bullet.bulletImage.Width / 2, bullet.bulletImage.Height / 2), SpriteEffects.None, 1);
            spriteBatch.End();
        }

        private void DrawFuture(FutureCharacter character)
        {
            spriteBatch.Begin();
            // While moving, three layers are drawn under the body: legs, finalFrame and
            // fumesFrame. All three use the same block offset.
            if (character.moving)
            {
                Vector2 legsOffset = new Vector2(0, 0);
                if (character.action == Action.block)
                {
                    legsOffset.X = (float)(8 * Math.Cos(character.rotation));
                    legsOffset.Y = (float)(8 * Math.Sin(character.rotation));
                }
                spriteBatch.Draw(character.characterAtlas, new Rectangle((int)character.location.X - (int)legsOffset.X, (int)character.location.Y - (int)legsOffset.Y, Frame(character.characterAtlas, character.additionalFrame, 3).Width, Frame(character.characterAtlas, character.additionalFrame, 3).Height), Frame(character.characterAtlas, character.additionalFrame, 3), Color.White, character.rotation + MathHelper.ToRadians(90), new Vector2(Frame(character.characterAtlas, character.additionalFrame, 3).Width / 2, Frame(character.characterAtlas, character.additionalFrame, 3).Height / 2), SpriteEffects.None, 1);
                spriteBatch.Draw(character.characterAtlas, new Rectangle((int)character.location.X - (int)legsOffset.X, (int)character.location.Y - (int)legsOffset.Y, Frame(character.characterAtlas, character.finalFrame, 3).Width, Frame(character.characterAtlas, character.finalFrame, 3).Height), Frame(character.characterAtlas, character.finalFrame, 3), Color.White, character.rotation + MathHelper.ToRadians(90), new Vector2(Frame(character.characterAtlas, character.finalFrame, 3).Width / 2, Frame(character.characterAtlas, character.finalFrame, 3).Height / 2), SpriteEffects.None, 1);
                spriteBatch.Draw(character.characterAtlas, new Rectangle((int)character.location.X - (int)legsOffset.X, (int)character.location.Y - (int)legsOffset.Y, Frame(character.characterAtlas, character.fumesFrame, 3).Width, Frame(character.characterAtlas, character.fumesFrame, 3).Height), Frame(character.characterAtlas, character.fumesFrame, 3), Color.White, character.rotation + MathHelper.ToRadians(90), new Vector2(Frame(character.characterAtlas, character.fumesFrame, 3).Width / 2, Frame(character.characterAtlas, character.fumesFrame, 3).Height / 2), SpriteEffects.None, 1);
            }
            SpriteEffects se = character.spriteEffects;
            // The multiplier widens both the source and the destination rectangles, so an attack
            // frame spans two neighbouring atlas cells. Frame 5 is excluded. The origin stays at
            // the centre of a single cell.
            int multi = 1;
            // The offset is defined in the sprite's own rotated axes and then subtracted, so by
            // default the body sits 2 pixels along the sprite's local Y axis from location.
            Vector2 bodyOffset = Vector2.Transform(new Vector2(0, -2), Matrix.CreateRotationZ(character.rotation + MathHelper.ToRadians(90)));
            Vector2 headOffset = new Vector2(0, 0);
            if (character.action == Action.attack && character.currentFrame != 5)
            {
                multi = 2;
                if(se == SpriteEffects.FlipHorizontally)
                {
                    // When mirrored during an attack, the double-width body is moved 127 local
                    // pixels and the head 7 local pixels, both rotated with the sprite.
                    bodyOffset = Vector2.Transform(new Vector2(127, -2), Matrix.CreateRotationZ(character.rotation + MathHelper.ToRadians(90)));
                    headOffset = Vector2.Transform(new Vector2(-7, 0), Matrix.CreateRotationZ(character.rotation + MathHelper.ToRadians(90)));
                }
            }
            // During a transition, a horizontal flip is dropped, and the change applies to both
            // the body and the head drawn below.
            if (se == SpriteEffects.FlipHorizontally && character.transition) se = SpriteEffects.None;
            spriteBatch.Draw(character.characterAtlas, new Rectangle((int)character.location.X - (int)bodyOffset.X, (int)character.location.Y - (int)bodyOffset.Y, Frame(character.characterAtlas, character.currentFrame, 3).Width * multi, Frame(character.characterAtlas, character.currentFrame, 3).Height), new Rectangle(Frame(character.characterAtlas, character.currentFrame, 3).X, Frame(character.characterAtlas, character.currentFrame, 3).Y, Frame(character.characterAtlas, character.currentFrame, 3).Width * multi, Frame(character.characterAtlas, character.currentFrame, 3).Height), Color.White, character.rotation + MathHelper.ToRadians(90), new Vector2(Frame(character.characterAtlas, character.currentFrame, 3).Width / 2, Frame(character.characterAtlas, character.currentFrame, 3).Height / 2), se, 1);
            int headFrame = character.headFrame;
            float headRotation = character.rotation + MathHelper.ToRadians(90);
            Vector2 headLocation = character.location;
            // An AI head turns by its own headRotation instead of the body's rotation. At speed 90
            // or more, it is pushed (30,5) along the body's rotation, without the quarter turn,
            // and forced to frame 0.
            if (character.isAI)
            {
                headRotation = character.headRotation - MathHelper.ToRadians(90);
                if (character.speed >= 90)
                {
                    headLocation += Vector2.Transform(new Vector2(30, 5), Matrix.CreateRotationZ(character.rotation));
                    headFrame = 0;
                }
            }
            // The tint is multiplied by headVisibility, which scales the head's colour and alpha
            // together; a value of 0 draws it fully transparent.
            spriteBatch.Draw(character.characterAtlas, new Rectangle((int)headLocation.X - (int)headOffset.X, (int)headLocation.Y - (int)headOffset.Y, Frame(character.characterAtlas, headFrame, 3).Width, Frame(character.characterAtlas, headFrame, 3).Height), Frame(character.characterAtlas, headFrame, 3), Color.White * character.headVisibility, headRotation, new Vector2(Frame(character.characterAtlas, headFrame, 3).Width / 2, Frame(character.characterAtlas, headFrame, 3).Height / 2), se, 1);
            spriteBatch.End();
        }
        
        /// <summary>
        /// Cuts a cell out of an atlas laid out in 5 columns and Rows rows, counting frames left to
        /// right and then top to bottom. For example, a 640x384 atlas with 3 rows has 128x128
        /// cells, and frame 7 falls in row 1, column 2, giving the rectangle (256,128,128,128).
        /// Frames from 0 to Rows*5-1 fall inside the atlas, and integer division drops any leftover
        /// pixels at the right and bottom edges.
        /// </summary>
        private Rectangle Frame(Texture2D atlas, int frame, int Rows)
        {
            Rectangle sourceRectangle;
            int Columns = 5;          
            

            //Choose the right part of your picture in the picture  
            int width = atlas.Width / Columns;
            int height = atlas.Height / Rows;
            int row = frame / Columns;
            int column = frame % Columns;

            //Select the right part from the whole picture.
            sourceRectangle = new Rectangle(width * column, height * row, width, height);
            return sourceRectangle;
        }
    }
}
