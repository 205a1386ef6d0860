/*
 * Scrolls a 3x3 grid of grass tiles opposite to the player's movement so that the ground appears
 * to slide underneath. The constructor places nine tile positions around the origin. Update must
 * be called each frame, and it wraps any tile that drifts out of the grid's span. Renderer draws
 * grassLocations as they stand.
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
    public class Background
    {
        Texture2D grassImage;

        /// <summary>
        /// Holds nine top-left positions, one tile apart, covering X and Y from minus one tile to
        /// plus one tile.
        /// </summary>
        public List<Vector2> grassLocations = new List<Vector2>();

        public Background(Texture2D image)
        {
            grassImage = image;
            // The centre tile comes first, then the eight tiles around it, each offset by exactly
            // one image width or height.
            grassLocations.Add(new Vector2(0, 0));
            grassLocations.Add(new Vector2(-grassImage.Width, 0));
                grassLocations.Add(new Vector2(grassImage.Width, 0));

                grassLocations.Add(new Vector2(0, grassImage.Height));
                grassLocations.Add(new Vector2(0, -grassImage.Height));
            grassLocations.Add(new Vector2(-grassImage.Width, -grassImage.Height));
            grassLocations.Add(new Vector2(grassImage.Width, -grassImage.Height));
            grassLocations.Add(new Vector2(-grassImage.Width, grassImage.Height));
            grassLocations.Add(new Vector2(grassImage.Width, grassImage.Height));
        }

        public void Update(Game1 game)
        {
            for (int i = 0; i < grassLocations.Count(); i++)
            {
                int xOffset = 0, yOffset = 0;
                // The ground moves against the player, so a movement of (5,0) shifts every tile 5
                // pixels left.
                grassLocations[i] -= game.playerMovement;
                // A tile that leaves the 3x3 span jumps three tile widths to the other side, e.g.
                // with width 256 an X of -260 becomes 508. A single step only corrects drift of up
                // to one tile per frame.
                if (grassLocations[i].X < -grassImage.Width) xOffset += grassImage.Width * 3;
                if (grassLocations[i].X > grassImage.Width * 2) xOffset -= grassImage.Width * 3;
                if (grassLocations[i].Y > grassImage.Height * 2) yOffset -= grassImage.Height * 3;
                if (grassLocations[i].Y < -grassImage.Height) yOffset += grassImage.Height * 3;
                // Both offsets are applied together, so a tile that leaves at a corner wraps on
                // both axes in the same frame.
                grassLocations[i] += new Vector2(xOffset, yOffset);

            }
        }
    }
}
