/*
 * Background picker screen. It builds one BackgroundElement per game background, keeps the border
 * on the one in use, and sends taps to BackgroundManager. Enabling the object creates a
 * BackgroundViewController, whose constructor calls Init.
 */
using System.Collections.Generic;
using DLC;
using UnityEngine;
using System.Linq;
using PuzzleGame.Game.UI;
using Analytics;

public class BackgroundView : MonoBehaviour
{
    UIScrollView scroll;
    UICenterOnChild center;
    UIGrid grid;
    List<BackgroundElement> listBackgrounds;
    public GameObject overlay;

    private BackgroundViewController controller;

    public void Init()
    {
        // Init runs on every enable through the controller, so an existing list stops the tiles
        // from being added twice.
        if (listBackgrounds != null) return;
        scroll = GetComponentInChildren<UIScrollView>();
        grid = GetComponentInChildren<UIGrid>();
        center = grid.transform.GetComponent<UICenterOnChild>();

        listBackgrounds = new List<BackgroundElement>();

        foreach (Background background in Content.Instance.GameBackgrounds.Values.ToList())
        {
            listBackgrounds.Add(NGUITools.AddChild(grid.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.BACKGROUND_ELEMENT)).GetComponent<BackgroundElement>());
            listBackgrounds.LastOrDefault().InitElement(background, this);
        }
        grid.Reposition();
        scroll.ResetPosition();

        foreach (BackgroundElement element in listBackgrounds)
        {
            // Tiles are matched to the current background by FileName, not by object identity.
            element.SetBorderActiveState(BackgroundManager.CurrentBackground.FileName == element.background.FileName);
        }
    }

    public void ApplyBackground(BackgroundElement element)
    {
        // The border moves only when the manager accepts the change. When offline with no local
        // image, the old selection stays highlighted.
        if (BackgroundManager.ApplyBackground(element.background))
        {
            foreach (BackgroundElement el in listBackgrounds)
            {
                el.SetBorderActiveState(element == el);
            }
        }
    }

    void OnEnable()
    {
        controller = new BackgroundViewController(NGUIUIManager.GetUIRoot(), this);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        controller = null;
    }
}
