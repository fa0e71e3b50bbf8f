/*
 * Moves puzzle pieces between containers so that only border pieces stay in the scroller. Enabling
 * the filter sends every non-border piece found in the scroller to the filter container. Disabling
 * it sends every piece in the filter container to the screen container, and both then reshuffle
 * the puzzle. setPuzzle must run first and reapplies the saved flag without saving;
 * ToggleBorderFilterState also persists the flag.
 */
using UnityEngine;

public class PiecesFilter : MonoBehaviour
{
    private Puzzle puzzle;

    public void setPuzzle(Puzzle puzzle)
    {
        this.puzzle = puzzle;

        SetToggleState(SaveGameManager.state.filterEnabled);
    }

    public void ToggleBorderFilterState(bool state)
    {
        SetToggleState(state);
        SaveFilterState(state);
    }

    private void SetToggleState(bool state)
    {
        if (state)
        {
            EnableFilter();
        }
        else
        {
            DisableFilter();
        }
    }

    private void SaveFilterState(bool state)
    {
        SaveGameManager.state.filterEnabled = state;
        SaveGameManager.UpdateAndSave();
    }

    private void DisableFilter()
    {
        // GetComponentsInChildren skips inactive objects by default, so only active pieces are
        // moved.
        var draggables = puzzle.containerFilter.GetComponentsInChildren<Draggable>();

        for (var i = 0; i < draggables.Length; i++)
        {
            Draggable fromFilterToScreen = draggables[i];
            fromFilterToScreen.puzzlePiece.putToContainer((int) ContainerType.Screen, true);
            fromFilterToScreen.UpdateScrollView();
        }

        // The shuffle is reached through the first found piece's puzzle, so it is skipped when
        // none was found.
        if (draggables.Length > 0)
        {
            draggables[0].puzzlePiece.puzzle.shuffleMembers();
        }
    }

    private void EnableFilter()
    {
        var draggables = puzzle.containerScroller.GetComponentsInChildren<Draggable>();

        for (var i = 0; i < draggables.Length; i++)
        {
            Draggable fromScrollerToFilter = draggables[i];
            if (!fromScrollerToFilter.puzzlePiece.isBorderPiece())
            {
                fromScrollerToFilter.puzzlePiece.putToContainer((int) ContainerType.Filter, true);
            }
        }

        if (draggables.Length > 0)
        {
            draggables[0].puzzlePiece.puzzle.shuffleMembers();
        }
    }
}
