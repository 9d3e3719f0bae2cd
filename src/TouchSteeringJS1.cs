/*
 * Touch version of the steering wheel, placed in the bottom-left corner and sized to a quarter of
 * the screen width. Update picks up a finger that begins inside the wheel, then follows that
 * finger by its id while it turns the wheel. Whenever the wheel is not held, it springs back to
 * zero. The result is written to PlayerPrefs as SteeringInput, and the wheel is drawn, only while
 * the controls preference is 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TouchSteeringJS1 : MonoBehaviour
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
	public int fingId;
	public Touch touchInput;
	public Text DebugText;

	public virtual void Start()
	{
		wheelSize = Screen.width / 4.0f;
		wheelBeingHeld = false;
		wheelPosition = new Rect(15, Screen.height - wheelSize - 15, wheelSize, wheelSize);
		// Unlike the mouse version, wheelCenter stays in top-down GUI coordinates, and every touch
		// position is flipped with Screen.height - y before use.
		wheelCenter = new Vector2(wheelPosition.x + (wheelPosition.width * 0.5f), wheelPosition.y + (wheelPosition.height * 0.5f));
		wheelAngle = 0;
	}

	public virtual float GetAngle()
	{
		return wheelAngle;
	}

	public virtual void Update()
	{
		if (Input.touchCount > 0 && !wheelBeingHeld)
		{
			// The first touch that begins inside wheelPosition is captured, and its fingerId is
			// kept so the same finger can be found again later.
			for (int i = 0; i < Input.touchCount; i++)
				if (Input.GetTouch(i).phase == TouchPhase.Began)
					if (Input.GetTouch(i).position.x < wheelPosition.x + wheelPosition.width)
						if (Input.GetTouch(i).position.x > wheelPosition.x)
							if (Screen.height - Input.GetTouch(i).position.y > wheelPosition.y)
								if (Screen.height - Input.GetTouch(i).position.y < wheelPosition.y + wheelPosition.height)
								{
									fingId = Input.GetTouch(i).fingerId;
									touchInput = Input.GetTouch(i);
									wheelBeingHeld = true;
									wheelTempAngle = Vector2.Angle(Vector2.up, new Vector2(Input.GetTouch(i).position.x, Screen.height - Input.GetTouch(i).position.y) - wheelCenter);
									break;
								}
			if (!Mathf.Approximately(0, wheelAngle))
			{
				// The return step snaps the angle to zero when the remaining angle is smaller than
				// one frame's step, so it never overshoots.
				float returnStep = wheelFreeSpeed * Time.deltaTime;
				if (Mathf.Abs(returnStep) > Mathf.Abs(wheelAngle))
				{
					wheelAngle = 0;
				}
				else if (wheelAngle > 0) wheelAngle -= returnStep;
				else wheelAngle += returnStep;
			}
		}
		else if (Input.touchCount == 0)
		{
			// With no touches left, the hold always ends, even if no Ended phase was seen.
			wheelBeingHeld = false;
			if (!Mathf.Approximately(0, wheelAngle))
			{
				float returnStep = wheelFreeSpeed * Time.deltaTime;
				if (Mathf.Abs(returnStep) > Mathf.Abs(wheelAngle))
				{
					wheelAngle = 0;
				}
				else if (wheelAngle > 0) wheelAngle -= returnStep;
				else wheelAngle += returnStep;
			}
		}
		else
		{
			// The touches shift down when an earlier finger lifts, so the held finger is found by
			// its id.
			for (int i = 0; i < Input.touchCount; i++)
				if (Input.GetTouch(i).fingerId == fingId)
					touchInput = Input.GetTouch(i);
			// Returning here skips the SteeringInput write, so the stored value stays at last
			// frame's value for this frame.
			if (touchInput.phase == TouchPhase.Ended && wheelBeingHeld)
			{
				wheelBeingHeld = false;
				return;
			}
			var p = new Vector2(touchInput.position.x, Screen.height - touchInput.position.y);
			// Because y points down in these coordinates, the sign rule is the reverse of the
			// mouse version's: a change on the right side adds.
			float a = Vector2.Angle(Vector2.up, p - wheelCenter);
			if (Vector2.Distance(p, wheelCenter) > 20f)
				if (p.x > wheelCenter.x)
					wheelAngle += a - wheelTempAngle;
				else
					wheelAngle -= a - wheelTempAngle;
			// maximumAngle may exceed 360, so the default of 500 allows about 1.4 turns each way.
			if (wheelAngle > maximumAngle)
				wheelAngle = maximumAngle;
			else if (wheelAngle < -maximumAngle)
				wheelAngle = -maximumAngle;
			wheelTempAngle = a;
			if (touchInput.phase == TouchPhase.Ended)
				wheelBeingHeld = false;
		}
		if (wheelBeingHeld)
			if (touchInput.phase == TouchPhase.Ended)
			{
				wheelBeingHeld = false;
				return;
			}
		// Thanks to the clamp, wheelAngle / maximumAngle stays within -1 to 1.
		if (PlayerPrefs.GetInt("controls") == 0)
			PlayerPrefs.SetFloat("SteeringInput", wheelAngle / maximumAngle);
	}

	public virtual void OnGUI()
	{
		if (PlayerPrefs.GetInt("controls") == 0)
		{
			Matrix4x4 m = GUI.matrix;
			GUIUtility.RotateAroundPivot(-wheelAngle, wheelPosition.center + deltaPivot);
			GUI.DrawTexture(wheelPosition, wheelTexture);
			GUI.matrix = m;
		}
	}

	public virtual void Main()
	{
	}
}
