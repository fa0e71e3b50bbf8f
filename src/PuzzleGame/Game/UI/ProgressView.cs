/*
 * Holds the sprite whose fill amount shows puzzle progress.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class ProgressView : MonoBehaviour
    {
        public UI2DSprite reporter;
    }
}
