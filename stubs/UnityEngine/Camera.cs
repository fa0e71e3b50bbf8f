// Stand-in for UnityEngine.Camera: an orthographic camera over the whole screen. With size 1 at the
// origin it shows world y from -1 to 1 over the screen's height, and x in the same units; the
// camera's position and rotation move that view. Nothing is rendered.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (var go in PlayerLoop.AllGameObjects())
					if (go.activeInHierarchy && go.CompareTag("MainCamera"))
					{
						var camera = go.GetComponent<Camera>();
						if (camera != null && camera.enabled)
							return camera;
					}
				return null;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// World units per pixel.
		float UnitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }

		/// <summary>Screen pixels (x, y) and a distance z in front of the camera to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = UnitsPerPixel;
			var local = new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>A world point to screen pixels, with z its distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float unitsPerPixel = UnitsPerPixel;
			return new Vector3(local.x / unitsPerPixel + pixelWidth / 2f, local.y / unitsPerPixel + pixelHeight / 2f, local.z);
		}
	}
}
