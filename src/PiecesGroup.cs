/*
 * Tracks a set of piece ids that move as one unit, starting with only the group's own id.
 * catchNeighbors absorbs whole neighbouring groups whose pieces sit at matching positions and
 * rotation, reassigns them to this group and prunes neighbour lists. Picking up, dragging,
 * animations and locking all act on pieces looked up through Puzzle.getPieces by member id.
 * RotateGroup parents the other members under one main piece, and ReleaseRotatingGroup unparents
 * them, applies the rotation and releases the main piece.
 */
using UnityEngine;
using System.Collections.Generic;

public class PiecesGroup
{
	private int[] _members = new int [1];
	private int _id;
	private Puzzle _puzzle;
	private PuzzlePiece _piece;
    private List<PuzzlePiece> rotatingPiece;
    private PuzzlePiece mainRotatingPiece;

	public PiecesGroup (int id, Puzzle puzzle, PuzzlePiece piece)
	{
		_id = id;
		_members [0] = id;
		_puzzle = puzzle;
		_piece = piece;
	}

	public void Dispose ()
	{
		_puzzle = null;
		_piece = null;
	}

	public int getID ()
	{
		return _id;
	}

	public int getGroupSize ()
	{
		return _members.Length;
	}

	/// <summary>
	/// Member count plus one: a three-member group returns 4.
	/// </summary>
	public int getSquare ()
	{
		return _members.Length + 1;
	}

	public bool getLockedStatus ()
	{
		
		return _puzzle.getPiecesLockedStatus (_members);
	}

	public bool hasMembers ()
	{
		return _members.Length > 0;
	}

	public bool contains (int id)
	{
		return ArrayWizard.Contains (_members, id);
	}


	private void addMember (int id)
	{
		// Duplicate ids are ignored, so members stay unique even when the same neighbour is
		// reached through several pieces.
		if (!contains (id)) {
			_members = ArrayWizard.Add (_members, id);
		}
	}

	private void addMembers (int[] newMembers)
	{
		foreach (int id in newMembers) {
			addMember (id);
		}
	}


	

	/// <summary>
	/// The stack lifts the group first, then every piece gets depth puzzle size + 1; with 100
	/// pieces each drags at depth 101, above any other piece.
	/// </summary>
	public void pickUpAt (ref Vector3 pointerPosition)
	{
		_piece.puzzleStack.pullGroupUp (_piece.getGroupID ());
		PuzzlePiece[] pieces = getMemberPieces ();
		foreach (PuzzlePiece piece in pieces) {
			piece.pickUpPieceAt (ref pointerPosition, true);
		}
		
		_piece.puzzle.zUpdate ();
		_piece.Depth = _puzzle.getSize () + 1;

		foreach(PuzzlePiece piece in pieces){
			piece.Depth = _puzzle.getSize () + 1;
		}
	}

	public void dragTo (ref Vector3 pointerPosition)
	{
		PuzzlePiece[] pieces = getMemberPieces ();
		foreach (PuzzlePiece piece in pieces) {
			piece.draggable.dragTo (ref pointerPosition);
		}
	}



	public int[] getMembers ()
	{ 
		return _members;
	}

	public PuzzlePiece[] getMemberPieces ()
	{ 
		return _puzzle.getPieces (_members);
	}


	public void catchNeighbors (Vector2 offset)
	{


		PuzzlePiece[] members = getMemberPieces ();
		int[] remoteNeighbors = new int[0];
		// Gathers neighbour ids outside this group, but only from members that still have
		// neighbours left; the list may repeat an id, which addMember later filters out.
		foreach (PuzzlePiece member in members) {
			if (member.NeighborsLeft > 0) {
				int[] neighbors = member.Neighbors;
				foreach (int neighbor in neighbors) {
					if (!contains (neighbor)) {
						remoteNeighbors = ArrayWizard.Add (remoteNeighbors, neighbor);	
					}
				}
			}
		}
		
		PuzzlePiece[] remotes = _puzzle.getPieces (remoteNeighbors);
		foreach (PuzzlePiece victim in remotes) {
			// A victim that is on the field and correctly placed brings its whole group along, not
			// only itself.
			if (victim.onField && IsCoordinatesEquals(victim, ref offset)) {
				int[] victimGroupMembers = victim.getGroup ().getMembers ();
				int memCount = victimGroupMembers.Length;
				addMembers (victimGroupMembers);
				groupAssign (victimGroupMembers, this);
				// memCount is the absorbed group's size: absorbing 2 pieces into a 3-piece group
				// gives 5 > 2, so the bounce is requested for all members.
				if (memCount < _members.Length) {
					PlayBounceAnimation (_members);
				}
			}
		}

		OptimizeGroupNeighbors();
	}

	private bool IsCoordinatesEquals(PuzzlePiece victim, ref Vector2 offset)
	{
		// Rotations must match. At zero rotation, the victim must sit at its home grid cell plus
		// the shared offset; otherwise, its coordinate difference from the reference piece must
		// equal their index difference rotated back by that piece's angle.
		if (victim.pieceRotation.CurrentRotation != _piece.pieceRotation.CurrentRotation) {
			return false;
		}
		if (_piece.pieceRotation.CurrentRotationInDegrees == 0) {
			return victim.getCoordinates () == PuzzleGrid.indexToCoordinates (victim.getID ()) + offset;
        } else {
            return victim.getCoordinates() - _piece.getCoordinates() ==
                PuzzleGrid.RotateCoordinates(-_piece.pieceRotation.CurrentRotationInDegrees,
                                             PuzzleGrid.indexToCoordinates(victim.getID() - _piece.getID()));
        }
    }

    /// <summary>
    /// Removes neighbours that are now members, so later catchNeighbors calls look only at pieces
    /// outside the group.
    /// </summary>
    private void OptimizeGroupNeighbors()
    {
        var members = getMemberPieces();
        foreach (var member in members)
        {
            if (member.NeighborsLeft > 0)
            {
                var neighbors = member.Neighbors;
                foreach (var neighbor in neighbors)
                {
                    if (contains(neighbor))
                        member.removeNeighbor(neighbor);
                }
            }
        }
    }

	private bool isTargetLocked (PuzzlePiece[] pieces)
	{
		foreach (PuzzlePiece piece in pieces) {
			if (piece.locked) {
				return true;
			}
		}

		return false;
	}

	private bool isMouseWasDown (PuzzlePiece[] pieces)
	{
		foreach (PuzzlePiece piece in pieces) {
			if (piece.isMouseDown) {
				return true;
			}
		}
		
		return false;
	}

    public void UpdateLockStatus ()
	{
		PuzzlePiece[] pieces = getMemberPieces ();
		foreach (PuzzlePiece piece in pieces) {
            if (!piece.locked)
                piece.tryToLock ();
		}
	}

	public void PlayBounceAnimation (int[] victims)
	{
		PuzzlePiece[] pieces = _puzzle.getPieces (victims);
		
		bool locked = isTargetLocked (pieces);
		bool mouseDown = isMouseWasDown (pieces);
		
		// The flash plays only if at least one target piece has isMouseDown set.
		if (mouseDown) {
			foreach (PuzzlePiece victim in pieces) {
				victim.DoFlash ();
			}
		}
	}

	public void PlayAlpfaAnimation (int[] victims, bool forward)
	{
		PuzzlePiece[] pieces = _puzzle.getPieces (victims);
		foreach (PuzzlePiece victim in pieces) {
			if (forward)
				victim.DoAlphaF ();
			else
				victim.DoAlphaR ();
		}
	}

	private void groupAssign (int[] victims, PiecesGroup group)
	{
		PuzzlePiece[] pieces = _puzzle.getPieces (victims);
		bool status = group.getLockedStatus ();
		// Each piece is pointed at the receiving group, and then any unlocked member of that group
		// tries to lock.
		foreach (PuzzlePiece victim in pieces) {
			victim.setGroup (group);
		}
		group.UpdateLockStatus ();
	}


	public void RotateGroup (PuzzlePiece piece)
	{
		mainRotatingPiece = piece;
        if (rotatingPiece == null)
        {
            rotatingPiece = new List<PuzzlePiece>();
        }
        // Pulls the group up and raises depths as in pickUpAt, so the rotating group draws on top.
        mainRotatingPiece.puzzleStack.pullGroupUp(mainRotatingPiece.getGroupID());

        mainRotatingPiece.puzzle.zUpdate();
        mainRotatingPiece.Depth = _puzzle.getSize() + 1;

        rotatingPiece.AddRange(getMemberPieces());
        // Every member has dragging disabled and is marked rotating; the others are parented under
        // the main piece with world position kept, so turning the main transform turns the group.
        // The list is appended to and only cleared on release.
        foreach (var p in rotatingPiece)
        {

            p.Depth = _puzzle.getSize() + 1;
            p.draggable.disableDrag();
            p.pieceRotation.IsRotating = true;
            if (p.getID() != mainRotatingPiece.getID())
            {
                p.getTransform().SetParent(mainRotatingPiece.getTransform(), true);
            }
        }

	}

	public void ReleaseRotatingGroup ()
	{
        if (rotatingPiece != null)
        {
            foreach (var p in rotatingPiece)
            {
                
                p.draggable.enableDrag();
                
                if (p.getID() != mainRotatingPiece.getID())
                {
                    // Non-main members take over the main piece's rotation and go back under the
                    // field container; in this loop the main piece's IsRotating is not cleared.
                    p.pieceRotation.RotateByGroup(mainRotatingPiece.pieceRotation.CurrentRotation);
                    p.getTransform().SetParent(Puzzle.sharedInstance.containerField, true);
                    p.pieceRotation.IsRotating = false;

                }
            }

            mainRotatingPiece.releaseAfterRotation(mainRotatingPiece.getTransform().position);
            rotatingPiece.Clear();
        }
    }
}
