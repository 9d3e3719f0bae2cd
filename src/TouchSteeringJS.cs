/*
 * Draws a steering-wheel texture in the bottom-right corner that the player turns by dragging with
 * the mouse, and stores the steering value in PlayerPrefs under SteerAngle. Update turns pointer
 * motion into an accumulated wheelAngle, clamped to ±maximumAngle, and lets it spring back to zero
 * when released. OnGUI draws the texture rotated by that angle.
 */
using System;
using UnityEngine;

[Serializable]
public class TouchSteeringJS : MonoBehaviour
{
	public float maximumAngle = 500;
	public float wheelSize = 256;
	public Vector2 deltaPivot = Vector2.zero;
	public float wheelFreeSpeed = 200;
	public Texture2D wheelTexture = null;
	private float wheelAngle;
	private bool wheelBeingHeld;
	private Rect wheelPosition;
	private Vector2 wheelCenter;
	private float wheelTempAngle;

	public virtual void Start()
	{
		wheelBeingHeld = false;
		wheelPosition = new Rect(Screen.width - wheelSize - 75, Screen.height - wheelSize - 75, wheelSize, wheelSize);
		// wheelCenter is flipped to bottom-up screen coordinates to match Input.mousePosition,
		// while wheelPosition stays in top-down GUI coordinates.
		wheelCenter = new Vector2(wheelPosition.x + (wheelPosition.width * 0.5f), Screen.height - wheelPosition.y - (wheelPosition.height * 0.5f));
		wheelAngle = 0;
	}

	public virtual float GetAngle()
	{
		Debug.Log(string.Empty + wheelAngle);
		PlayerPrefs.SetFloat("SteerAngle", wheelAngle / maximumAngle);
		return wheelAngle;
	}

	public virtual void Update()
	{
		if (wheelBeingHeld)
		{
			Vector2 p = Input.mousePosition;
			// Vector2.Angle is unsigned, from 0 to 180, so the pointer's side of the centre
			// decides the sign of each frame's change. Within 20 px of the centre, no change is
			// applied.
			float a = Vector2.Angle(Vector2.up, p - wheelCenter);
			if (Vector2.Distance(p, wheelCenter) > 20f)
				if (p.x > wheelCenter.x)
					wheelAngle -= a - wheelTempAngle;
				else
					wheelAngle += a - wheelTempAngle;
			if (wheelAngle > maximumAngle)
				wheelAngle = maximumAngle;
			else if (wheelAngle < -maximumAngle)
				wheelAngle = -maximumAngle;
			wheelTempAngle = a;
			if (Input.GetMouseButtonUp(0))
				wheelBeingHeld = false;
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
				if (wheelPosition.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
				{
					wheelBeingHeld = true;
					wheelTempAngle = Vector2.Angle(Vector2.up, Input.mousePosition - (Vector3) wheelCenter);
				}
			if (!Mathf.Approximately(0, wheelAngle))
			{
				// The wheel returns toward zero at wheelFreeSpeed per second, for example 200 ×
				// 0.016 s = 3.2 per frame. It snaps to zero rather than overshoot.
				float d = wheelFreeSpeed * Time.deltaTime;
				if (Mathf.Abs(d) > Mathf.Abs(wheelAngle))
				{
					wheelAngle = 0;
				}
				else if (wheelAngle > 0)
					wheelAngle -= d;
				else
					wheelAngle += d;
			}
		}
		// Only Android stores the wheel's value. Other platforms store the Horizontal axis
		// instead.
		if (RuntimePlatform.Android == Application.platform)
			PlayerPrefs.SetFloat("SteerAngle", -wheelAngle / maximumAngle);
		else
			PlayerPrefs.SetFloat("SteerAngle", Input.GetAxis("Horizontal"));
	}

	public virtual void OnGUI()
	{
		Matrix4x4 m = GUI.matrix;
		// The GUI matrix is saved and restored so the rotation affects only the wheel texture.
		GUIUtility.RotateAroundPivot(-wheelAngle, wheelPosition.center + deltaPivot);
		GUI.DrawTexture(wheelPosition, wheelTexture);
		GUI.matrix = m;
	}

	public virtual void Main()
	{
	}
}
