/*
 * Fades arrowSprite as the list scrolls. Its alpha falls linearly from 1 to 0 over the first 200
 * units the scroll view moves up from its starting position.
 */
using UnityEngine;
using System.Collections;
using Engine.UI;
using System.Collections.Generic;
using PuzzleGame.Game.UI;

namespace PuzzleGame.Game.UI
{
    public class StoreView : MonoBehaviour
    {
        public GameObject btnBack;
        public GameObject btnSettings;
        public StoreBuilder storeBuilder;
        public UIScrollView scroll;
        public UISprite arrowSprite;
        float y;
        IEnumerator Start(){
            // Waits one frame before recording the starting y; until then y is 0.
            yield return null;
            y = scroll.transform.localPosition.y;
        }
        void Update()
        {
            Color c = Color.white;
            float h = scroll.transform.localPosition.y;
            // Example: a start y of 100 and a current y of 200 give 1-(100/200)=0.5; moving below
            // the start gives more than 1, which is clamped.
            h = 1-(h-y)/200;
            if (h > 1)
            {
                h = 1;
            }
            if (h<0){
                h = 0;
            }
            c.a = h;
            arrowSprite.color = c;
        }

    }
}
