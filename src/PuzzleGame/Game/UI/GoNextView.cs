/*
 * Holds the buttons, overlay and slide tween of the post-puzzle screen, and implements sharing.
 * StartShare runs a coroutine that waits for the end of the frame, captures the screen into a JPG
 * and writes it to persistent storage. It then passes that file to MobileKit.Share together with a
 * message built from the elapsed puzzle time and a store link based on the bundle identifier.
 */
using UnityEngine;
using System.Collections;
using Engine.UI;
using PuzzleGame.Game.Timer;
using  System.IO; 

namespace PuzzleGame.Game.UI {
	public class GoNextView : MonoBehaviour {
		public GameObject btnGo,
		                  btnShare,
						Overlay;
		public TweenPosition anim;

		public GoNextView(){
		}
		public void StartShare() {
			StartCoroutine (TakeScreenShot ());
		}

		/// <summary>
		/// Takes the screen shot.
		/// </summary>
		public IEnumerator TakeScreenShot() {
			// ReadPixels has to run after the frame is rendered, otherwise the capture may be
			// incomplete.
			yield return new WaitForEndOfFrame();
			string link="";
			string[] _msg = new string[]{ 
				"It took me {0} to assemble this puzzle! Try to make it faster with Jigsaw Puzzles Bliss right now!",
				"Я собрал этот пазл за {0}. Попробуй сделать это быстрее c Jigsaw Puzzles Bliss прямо сейчас!"
			};
			link = "\nhttps://play.google.com/store/apps/details?id=" + Application.bundleIdentifier; 
			string time = DateHelper.GetTimeStringFromSeconds(GameTimer.currentTime);
			// The second template is used when the UI language is "ru" and the first otherwise;
			// {0} becomes the formatted elapsed time.
			var msg = string.Format(NGUIUIManager.CurrentLanguage == "ru"?_msg[1]:_msg[0], time) + link;
			// An RGB24 texture the size of the screen, without mipmaps, so the whole frame is
			// captured without alpha.
			var shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			
			shot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
			shot.Apply();
			byte[] bytes = shot.EncodeToJPG();
			// Only the encoded bytes are needed after this point, so the texture is released at
			// once.
			Destroy(shot);
			var filePath = Application.persistentDataPath + "/Screenshot.jpg";
			// The file name is always the same, so each share overwrites the previous screenshot.
			File.WriteAllBytes(filePath, bytes);
            MobileKit.Share ("Jigsaw Puzzles Bliss", msg, filePath);

		}


	}
}
