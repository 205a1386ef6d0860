/*
 * Sets the contract that every fighter type meets, so the game can keep them in one list, update
 * them and move them alike. Code that needs a field such as health checks characterType and casts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Constant_Through_the_Ages
{
    public interface ICharacter
    {
        CharacterType characterType { get; }
        Texture2D characterAtlas { get; }
        bool isAI { get; }

        void Update();
        /// <summary>
        /// Each implementation compares its own heading with the player's.
        /// </summary>
        bool FacingOppositeDirections();
        void Move(Direction direction, float speed);
        void Attack();
    }
}

#region enums
enum GameState { menu, save, load, options, gameplay};
enum Typing { none, filePath, fileName };
public enum CharacterType { ancient, modern, future };
#endregion
