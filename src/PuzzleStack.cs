/*
 * Keeps the draw order of pieces on the field. activeGroupList orders live group ids from bottom
 * to top. updateIndexStack turns each piece's group position into a 1-based level in indexStack;
 * getZ maps that level to a z value, and rearrangePieces applies it as widget depth. pullGroupUp
 * moves one group to the top, pullSmallGroupsUp sorts so small groups end up on top, and
 * updateGroupsList drops ids no piece uses any more.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PuzzleStack
{
    private int[] indexStack;
    private PiecesGroup[] groupList;
    private List<int> activeGroupList;
    private Puzzle puzzle;
    private int size;
    /// <summary>
    /// getZ maps stack levels into the range between minValue and maxValue.
    /// </summary>
    private const float minValue = 1;
    private const float maxValue = 2;
    #region Sortement list
    private int groupIndex;
    private int activeGroupSquare;
    private int nextActiveGroupSquare;
    private bool activeGroupLocked;
    private bool nextActiveGroupLocked;
    #endregion

    /// <summary>
    /// At first every piece is its own group: group i sits at list position i and piece i at level
    /// i+1.
    /// </summary>
    public PuzzleStack(Puzzle parent, int pieces)
    {
        puzzle = parent;
        size = pieces;
        groupList = new PiecesGroup[pieces];
        activeGroupList = new List<int>(pieces);
        indexStack = new int[pieces];
        for (int i = 0; i < pieces; i++)
        {
            indexStack[i] = i + 1;
            activeGroupList.Add(i);
        }
    }

    /// <summary>
    /// Higher levels give lower z. Example with size 4: level 1 gives d = 0.75 and z = 1.75, and
    /// level 4 gives d = 0 and z = 1.
    /// </summary>
    public float getZ(int i)
    {
        float d = -1.0F * indexStack[i] / size + 1;
        return minValue + (maxValue - minValue) * d;
    }

    /// <summary>
    /// The cast truncates, so any z from 1 up to but not including 2 returns 1.
    /// </summary>
    public int getIntZ(int i)
    {
        return (int)getZ(i);
    }

    public PiecesGroup getGroup(int groupId)
    {
        return groupList[groupId];
    }

    /// <summary>
    /// Moves the group to the end of the list, which is the top, shifting the groups after it down
    /// one place; groupIndex must be in the list. Example: [0,1,2] with group 0 becomes [1,2,0].
    /// </summary>
    public void pullGroupUp(int groupIndex) {
        int pos = activeGroupList.IndexOf(groupIndex);
        int i = 0;
        for (i = pos; i < (activeGroupList.Count - 1); ++i) {
            activeGroupList[i] = activeGroupList[i + 1];
        }
        activeGroupList[i] = groupIndex;

        updateIndexStack();
    }

    public void pullSmallGroupsUp()
    {
        sortGroupsBySize();
        updateIndexStack();
    }

    public void Dispose()
    {
        activeGroupList.Clear();
        puzzle = null;
    }

    /// <summary>
    /// Removes each index from 0 to the piece count minus one that no piece reports as its group
    /// id, such as the id of a group merged into another.
    /// </summary>
    public void updateGroupsList()
    {
        var pieces = puzzle.getPieces();
        var outOfActivesIndices = new List<int>(pieces.Length);

        for (var i = 0; i < pieces.Length; ++i)
        {
            outOfActivesIndices.Add(i);
        }

        for (var i = 0; i < pieces.Length; ++i)
        {
            outOfActivesIndices.Remove(pieces[i].getGroupID());
        }

        foreach (var outOfActivesIndex in outOfActivesIndices)
        {
            activeGroupList.Remove(outOfActivesIndex);
        }
    }

    /// <summary>
    /// Pieces not on the field keep their previous level.
    /// </summary>
    private void updateIndexStack()
    {
        var pieces = puzzle.getPieces();
        for (var i = 0; i < activeGroupList.Count; ++i) {
            int[] groupMembers = getActiveGroup(i).getMembers();
            foreach (int member in groupMembers) {
                if (pieces[member].onField) {
                    indexStack[member] = i + 1;
                }
            }
        }
    }

    /// <summary>
    /// Bubble sort by getSquare, largest first; for equal squares a locked group moves ahead of an
    /// unlocked one. Example: A(2), B(5), C(5, locked) ends as C, B, A, so A is on top.
    /// </summary>
    private void sortGroupsBySize()
    {
        groupIndex = 0;
        for (var i = 0; i < activeGroupList.Count - 1; ++i)
        {
            for (var j = 0; j < (activeGroupList.Count - i - 1); ++j)
            {
                activeGroupSquare = getActiveGroupSquare(j);
                nextActiveGroupSquare = getActiveGroupSquare(j + 1);
                activeGroupLocked = isActiveGroupLocked(j);
                nextActiveGroupLocked = isActiveGroupLocked(j + 1);

                if (activeGroupSquare < nextActiveGroupSquare)
                {
                    groupIndex = activeGroupList[j];
                    activeGroupList[j] = activeGroupList[j + 1];
                    activeGroupList[j + 1] = groupIndex;
                }
                else if (activeGroupSquare == nextActiveGroupSquare)
                {
                    if (!activeGroupLocked && nextActiveGroupLocked)
                    {
                        groupIndex = activeGroupList[j];
                        activeGroupList[j] = activeGroupList[j + 1];
                        activeGroupList[j + 1] = groupIndex;
                    }
                }
            }
        }
    }
    private bool isActiveGroupLocked(int idInActiveGroupList){
        return getActiveGroup(idInActiveGroupList).getLockedStatus();
    }
    private int getActiveGroupSquare(int idInActiveGroupList) {
        return getActiveGroup(idInActiveGroupList).getSquare();
    }
    private PiecesGroup getActiveGroup(int n)
    {
        return groupList[activeGroupList[n]];
    }

    public void addGroup(int id, PiecesGroup group)
    {
        groupList[id] = group;
    }

    /// <summary>
    /// Higher levels get higher depth, so groups later in activeGroupList draw above earlier ones.
    /// </summary>
    public void rearrangePieces()
    {
        var pieces = puzzle.getPieces();
        for (var i = 0; i < indexStack.Length; ++i)
        {
            if (pieces[i].onField)
            {
                pieces[i].Depth = indexStack[i];
                pieces[i].MarkParentAsChanged();
            }
        }
    }

    public int getActiveGroupsCount()
    {
        return this.activeGroupList.Count;
    }
}
