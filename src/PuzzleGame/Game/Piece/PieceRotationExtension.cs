/*
 * Extension helpers over RotationDirection: the clockwise quarter-turn cycle, a sign pattern per
 * direction for the shadow's anchor offsets, and a random direction.
 */
using System;
using UnityEngine;

namespace PuzzleGame.Game.Piece
{
    public static class PieceRotationExtension
    {
        public static RotationDirection Next(this RotationDirection direction)
        {
            switch (direction)
            {
                case RotationDirection.NORMAL:
                    return RotationDirection.RIGHT90;
                case RotationDirection.RIGHT90:
                    return RotationDirection.RIGHT180;
                case RotationDirection.RIGHT180:
                    return RotationDirection.RIGHT270;
                case RotationDirection.RIGHT270:
                    return RotationDirection.NORMAL;
            }

            // Any value outside the four cases falls back to NORMAL, as GetDirectionVector does
            // below.
            return RotationDirection.NORMAL;
        }

        public static Vector4 GetDirectionVector(this RotationDirection direction)
        {
            switch (direction)
            {
                case RotationDirection.NORMAL:
                    // The signs apply to the left, right, bottom and top anchor offsets, which
                    // UpdateShadow scales by the shadow size.
                    return new Vector4(1, 1, -1, -1);
                case RotationDirection.RIGHT90:
                    return new Vector4(1, 1, 1, 1);
                case RotationDirection.RIGHT180:
                    return new Vector4(-1, -1, 1, 1);
                case RotationDirection.RIGHT270:
                    return new Vector4(-1, -1, -1, -1);
            }

            return new Vector4(1, 1, -1, -1);
        }

        public static RotationDirection GetRandomRotationDirection(this RotationDirection direction)
        {
            // Range(0, 4) yields an int from 0 to 3, so the value cast to the enum is 0, 90, 180
            // or 270.
            return (RotationDirection)(90 * UnityEngine.Random.Range(0, 4));
        }
    }
}
