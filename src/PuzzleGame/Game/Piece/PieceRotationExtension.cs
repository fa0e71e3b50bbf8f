using System;
using UnityEngine;

namespace PuzzleGame.Game.Piece
{
    public static class PieceRotationExtension
    {
        public static RotationDirection Next(this RotationDirection myEnum)
        {
            switch (myEnum)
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

            return RotationDirection.NORMAL;
        }

        public static Vector4 GetDirectionVector(this RotationDirection myEnum)
        {
            switch (myEnum)
            {
                case RotationDirection.NORMAL:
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

        public static RotationDirection GetRandomRotationDirection(this RotationDirection myEnum)
        {
            return (RotationDirection)(90 * UnityEngine.Random.Range(0, 4));
        }
    }
}
