/*
 * Empty component attached to a view object; it holds no references.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class PatternView : MonoBehaviour
    {
    }
}
