/*
 * Tilts the attached transform a few degrees toward the mouse pointer, around the rotation it had
 * at Start. Each frame the pointer's offset from screen centre is normalized, smoothed and turned
 * into pitch and yaw.
 */
using UnityEngine;

/// <summary>
/// Attach to a camera to make it tilt with the mouse movement.
/// </summary>

public class TiltWindowScript : MonoBehaviour
{
	/// <summary>
	/// Maximum yaw (x) and pitch (y) in degrees, reached when the smoothed pointer sits at a screen
	/// edge.
	/// </summary>
	public Vector2 range = new Vector2(5f, 3f);

	Transform mTrans;
	Quaternion mStart;
	Vector2 mRot = Vector2.zero;

	void Start ()
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}

	void Update ()
	{
		Vector3 pos = Input.mousePosition;

		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;

		// The pointer's offset from centre is scaled to -1..1 and clamped, so a pointer outside
		// the window tilts no further than the edge does.
		float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth, -1f, 1f);
		float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight, -1f, 1f);
		// Moves about 5 * deltaTime of the remaining gap toward the target each frame, so the tilt
		// eases in rather than snapping.
		mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

		// With the pointer at the right edge, the rotation settles at 5 degrees of yaw; the pitch
		// sign is flipped so moving the pointer up tilts the view up.
		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
	}
}
