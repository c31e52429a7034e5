using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it sync up with the specified source camera, but render only part of the screen.
/// This is useful for displaying mini-maps, miscellaneous content, and many other things.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rects are normalised 0..1 with y growing upward, so the bottom-right marker
			// gives the bottom edge. For example, tl (100,500) and br (300,200) on an 800x600
			// screen give (0.125, 0.333, 0.25, 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// The orthographic size shrinks in proportion to the rect's share of screen height.
			float ratio = fullSize * rect.height;

			// Assign only on change to avoid touching the camera every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != ratio) mCam.orthographicSize = ratio;
		}
	}
}
