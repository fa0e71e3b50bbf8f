/*
 * Sets the NGUI root's manual size to 800 by 600 when the object wakes.
 */
using UnityEngine;

public class PuzzleScreenHelper : MonoBehaviour {

    public UIRoot root;
    public Transform toolbarHolder;

    void Awake(){
        changeScreenSize();
    }

    private void changeScreenSize(){
       root.manualWidth = 800;
       root.manualHeight = 600;
    }
}
