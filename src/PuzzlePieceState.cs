/*
 * Holds one piece's saved id, container code, grid coordinates and rotation for XML. Update copies
 * these from the attached piece and Restore pushes them back, so both need AttachPiece first.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType("PuzzlePieceState")]
public class PuzzlePieceState
{
    /// <summary>
    /// Not public, so XmlSerializer leaves it out; it is attached after loading.
    /// </summary>
    protected PuzzlePiece _piece;

    [XmlAttribute("id")]
    public int                      id;

    [XmlAttribute("container")]
    public int                      container;

    [XmlElement("Position")]
    public Vector2                  position;

    [XmlElement("Rotation")]
    public int                      rotation;

    public PuzzlePieceState()
    {
    }

    public PuzzlePieceState(PuzzlePiece piece)
    {
        this.AttachPiece(piece);
    }

    public void AttachPiece(PuzzlePiece piece)
    {
        _piece = piece;
    }

    public void Restore()
    {
        // Field pieces start transparent and fade in with their shadow off until OnShadow runs at
        // the fade's end; pieces in other containers are shown at once.
        _piece.ChangeAplha(0);
        if (!GameState.isStartedNewGame)
        {
            _piece.putToContainer(container, true);
            _piece.setCoordinates(position);
        }
        _piece.pieceRotation.RotateBySaveGame((PuzzleGame.Game.Piece.RotationDirection)rotation);
        if (container == 0)
        {
            _piece.OffShadow();
            _piece.PlayTweenAlpha();
        } else {
            _piece.ChangeAplha(1);
        }
    }

    public void Update()
    {
        id          = _piece.getID();
        position    = _piece.getCoordinates();
        // 0 field (overlay counts here since it sets onField), 1 scroller, 2 filter.
        container   = _piece.onField ? 0 : !_piece.isFiltered ? 1 : 2;
        rotation    = _piece.pieceRotation.CurrentRotationInDegrees;
    }
}
