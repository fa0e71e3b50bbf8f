/*
 * Tracks a piece's quarter-turn state and turns the piece. A tap advances one step with a short
 * tween, but only when GameState.GetRotation allows it; the save-game, group and reset paths set
 * the state directly. Init must run before any rotation, because every path uses the stored piece
 * or sprite. IsRotating stays true from the tween's start until OnTweenFinished, which also
 * releases the group, and blocks further turns meanwhile. Each change calls the sprite's
 * RotatePiece so the shadow follows the new direction.
 */
using PuzzleGame.Game.Piece;
using UnityEngine;

namespace PuzzleGame.Game.Piece
{
    public class PieceRotation : MonoBehaviour
    {
        private RotationDirection _currentRotation;
        private TweenRotation tween;
        private float rotationTime = 0.1f;
        private PuzzlePiece _puzzlePiece;
        private PuzzlePieceSprite _sprite;

        public void Dispose()
        {
            _puzzlePiece = null;
            _sprite = null;

            // Clearing the finish callbacks keeps OnTweenFinished from running after the piece
            // references were cleared.
            if (tween != null)
            {
                tween.onFinished.Clear();
                tween = null;
            }
        }

        #region PropertyGetters

        public bool IsRotating { get; set; }

        public bool IsRightRotation
        {
            get { return CurrentRotation == RotationDirection.NORMAL; }
        }

        public RotationDirection CurrentRotation
        {
            get { return _currentRotation; }
        }

        public int CurrentRotationInDegrees
        {
            get { return (int) _currentRotation; }
        }

        private PiecesGroup _group
        {
            get { return _puzzlePiece.getGroup(); }
        }

        #endregion

        public void Init(PuzzlePiece puzzlePiece, PuzzlePieceSprite sprite, PiecesGroup group)
        {
            _puzzlePiece = puzzlePiece;
            _sprite = sprite;
        }

        void OnClick()
        {
            if (GameState.GetRotation())
            {
                RotatePiece(_currentRotation);
            }
        }

        public void RotatePiece(RotationDirection rotationDirection)
        {
            if (!_puzzlePiece.draggable.isDisabled && _puzzlePiece.onField && !IsRotating)
            {
                // Steps clockwise by 90°: RIGHT90 becomes RIGHT180 and the tween then targets
                // Euler(0, 0, -180), while RIGHT270 wraps to NORMAL.
                _currentRotation = _currentRotation.Next();
                _group.RotateGroup(_puzzlePiece);
                _sprite.RotatePiece();
                PlayRotationTween();
            }
        }

        public void RotateRandom()
        {
            if (GameState.GetRotation())
            {
                RotateBySaveGame(_currentRotation.GetRandomRotationDirection());
            }
        }

        public void RotateBySaveGame(RotationDirection rotationDirection)
        {
            if (GameState.GetRotation())
            {
                _currentRotation = rotationDirection;
                if (!IsRightRotation)
                {
                    // Rotate is relative, so this gives the saved angle only when the transform is
                    // still unrotated; NORMAL needs no turn and is skipped.
                    _puzzlePiece.getTransform().Rotate(Vector3.forward * -CurrentRotationInDegrees);
                    _sprite.RotatePiece();
                }
            }
        }

        public void RotateByGroup(RotationDirection rotationDirection)
        {
            if (GameState.GetRotation())
            {
                // Changes only the state and the shadow; this piece's transform is not turned
                // here.
                _currentRotation = rotationDirection;
                _sprite.RotatePiece();
            }
        }

        public void RotateToNormal()
        {
            if (GameState.GetRotation())
            {
                _currentRotation = RotationDirection.NORMAL;
                _puzzlePiece.getTransform().rotation = Quaternion.identity;
                _sprite.RotatePiece();
            }
        }

        void PlayRotationTween()
        {
            IsRotating = true;
            tween = TweenRotation.Begin(_puzzlePiece.getGo(), rotationTime,
                Quaternion.Euler(Vector3.forward * (-CurrentRotationInDegrees)));
            // Interpolating quaternions instead of Euler angles lets the step from -270° back to
            // 0° take the short 90° arc rather than spinning back 270°.
            tween.quaternionLerp = true;
            tween.SetOnFinished(OnTweenFinished);
        }

        void OnTweenFinished()
        {
            _group.ReleaseRotatingGroup();
            IsRotating = false;
        }

        void OnDestroy()
        {
            if (tween != null)
            {
                tween.onFinished.Clear();
                tween = null;
            }
        }
    }
}
