/*
 * Drives the mouse wheel, TouchSteeringJS, and the touch wheel, TouchSteeringJS1, frame by frame.
 * Each frame sets the input and calls Update, then checks GetAngle, the value stored in
 * PlayerPrefs or, after OnGUI, what was drawn. Create resets the shared static state before the
 * component is added, and each wheel's fields are set before Start. With deltaTime 0.5, a released
 * wheel springs back by half of wheelFreeSpeed per frame.
 */
using UnityEngine;
using Xunit;

public class SteeringTests
{
	// An 800 x 600 screen: the mouse wheel's rect is (469, 269, 256, 256) with its centre at
	// (597, 203) in screen space; the touch wheel's is (15, 385, 200, 200), centre (115, 115).
	private static T Create<T>(RuntimePlatform platform) where T : Component, new()
	{
		Screen.width = 800;
		Screen.height = 600;
		Time.deltaTime = 0.5f;
		Application.platform = platform;
		Input.touches = new Touch[0];
		GUI.matrix = Matrix4x4.identity;
		GUI.drawn.Clear();
		// controls 1 stops the touch wheel from storing and drawing, so each test starts from 0.
		PlayerPrefs.SetInt("controls", 0);
		return new GameObject().AddComponent<T>();
	}

	private static TouchSteeringJS Mouse(float maximumAngle, float wheelFreeSpeed)
	{
		var wheel = Create<TouchSteeringJS>(RuntimePlatform.Android);
		wheel.maximumAngle = maximumAngle;
		wheel.wheelFreeSpeed = wheelFreeSpeed;
		wheel.wheelTexture = new Texture2D(256, 256);
		wheel.Start();
		return wheel;
	}

	private static void MouseFrame(TouchSteeringJS wheel, float x, float y, int down = -1, int up = -1)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.mouseButtonDown = down;
		Input.mouseButtonUp = up;
		wheel.Update();
	}

	private static TouchSteeringJS1 Touch(float wheelFreeSpeed)
	{
		var wheel = Create<TouchSteeringJS1>(RuntimePlatform.Android);
		wheel.wheelFreeSpeed = wheelFreeSpeed;
		wheel.Start();
		return wheel;
	}

	private static void TouchFrame(TouchSteeringJS1 wheel, float x, float y, TouchPhase phase, int fingerId = 0)
	{
		// Each frame's touches are only this one, so any earlier finger is gone.
		Input.touches = new[] { new Touch { fingerId = fingerId, position = new Vector2(x, y), phase = phase } };
		wheel.Update();
	}

	// Checks that OnGUI drew the rect turned by angle degrees about its centre, and restored
	// GUI.matrix.
	private static void AssertDrawn(Rect rect, float angle)
	{
		var d = Assert.Single(GUI.drawn);
		Assert.Equal(rect, d.position);
		// m00 and m10 are the cosine and sine of the turn.
		Assert.Equal(System.Math.Cos(angle * System.Math.PI / 180), d.matrix.m00, 4);
		Assert.Equal(System.Math.Sin(angle * System.Math.PI / 180), d.matrix.m10, 4);
		Vector2 c = rect.center;
		// The rect's centre must map to itself, so the turn is about that centre.
		Assert.Equal(c.x, d.matrix.m00 * c.x + d.matrix.m01 * c.y + d.matrix.m03, 2);
		Assert.Equal(c.y, d.matrix.m10 * c.x + d.matrix.m11 * c.y + d.matrix.m13, 2);
		Assert.Equal(Matrix4x4.identity, GUI.matrix);
	}

	[Fact]
	public void MouseDragTurnsTheWheelAndDrawsIt()
	{
		var wheel = Mouse(500, 200);
		MouseFrame(wheel, 597, 303, down: 0);
		MouseFrame(wheel, 697, 203);
		// 0.18 is the quarter turn as a fraction of maximumAngle 500.
		Assert.Equal(0.18f, PlayerPrefs.GetFloat("SteerAngle"), 4);
		wheel.OnGUI();
		AssertDrawn(new Rect(469, 269, 256, 256), 90);
	}

	[Fact]
	public void MouseWheelGrabClampAndGetAngle()
	{
		var wheel = Mouse(100, 200);
		// A press outside the wheel's rect grabs nothing, so the drag leaves the angle at 0.
		MouseFrame(wheel, 100, 100, down: 0);
		MouseFrame(wheel, 697, 203);
		Assert.Equal(0, wheel.GetAngle());
		MouseFrame(wheel, 597, 303, down: 0);
		// The drag reaches 135 degrees clockwise, past maximumAngle 100, so the angle stops at
		// -100 and SteerAngle at -1.
		MouseFrame(wheel, 687, 113);
		Assert.Equal(-100, wheel.GetAngle());
		Assert.Equal(-1, PlayerPrefs.GetFloat("SteerAngle"));
	}

	[Fact]
	public void MouseWheelSpringsBackAndOffAndroidStoresTheAxis()
	{
		var wheel = Mouse(500, 70);
		MouseFrame(wheel, 597, 303, down: 0);
		// The release comes in the same frame as the move, so the quarter turn still counts.
		MouseFrame(wheel, 697, 203, up: 0);
		Assert.Equal(-90, wheel.GetAngle());
		// 35 a frame, then a snap to 0 rather than past it.
		foreach (float angle in new float[] { -55, -20, 0, 0 })
		{
			MouseFrame(wheel, 697, 203);
			Assert.Equal(angle, wheel.GetAngle(), 4);
		}
		// Off Android, SteerAngle takes the Horizontal axis as it stands.
		Application.platform = RuntimePlatform.WindowsEditor;
		Input.axes["Horizontal"] = 0.3f;
		MouseFrame(wheel, 697, 203);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("SteerAngle"));
	}

	[Fact]
	public void TouchDragTurnsTheWheelAndStoresSteeringInput()
	{
		var wheel = Touch(200);
		TouchFrame(wheel, 115, 200, TouchPhase.Began);
		TouchFrame(wheel, 200, 115, TouchPhase.Moved);
		Assert.Equal(-90, wheel.GetAngle(), 4);
		// SteeringInput follows the angle at one ratio: -90 gives -0.18 here and -60 gives -0.12
		// later.
		Assert.Equal(-0.18f, PlayerPrefs.GetFloat("SteeringInput"), 4);
		wheel.OnGUI();
		AssertDrawn(new Rect(15, 385, 200, 200), 90);
		// Finger 1 holds the wheel; when finger 0 lifts, finger 1 becomes touch 0.
		wheel = Touch(200);
		// Finger 0's phase is the default, Began, and its touch lies outside the rect, while
		// finger 1 begins on top of the wheel.
		Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(400, 300) }, new Touch { fingerId = 1, position = new Vector2(115, 200), phase = TouchPhase.Began } };
		wheel.Update();
		TouchFrame(wheel, 200, 115, TouchPhase.Moved, 1);
		Assert.Equal(-90, wheel.GetAngle(), 4);
	}

	[Fact]
	public void TouchWheelGrabReleaseAndControls()
	{
		var wheel = Touch(60);
		// A touch that begins outside the rect does not grab the wheel.
		TouchFrame(wheel, 400, 300, TouchPhase.Began);
		TouchFrame(wheel, 500, 200, TouchPhase.Moved);
		Assert.Equal(0, wheel.GetAngle());
		TouchFrame(wheel, 115, 200, TouchPhase.Began);
		TouchFrame(wheel, 200, 115, TouchPhase.Moved);
		// Ending in place keeps the turn at -90 for that frame.
		TouchFrame(wheel, 200, 115, TouchPhase.Ended);
		Assert.Equal(-90, wheel.GetAngle(), 4);
		// With no finger holding it, the wheel springs back 60 times 0.5, which is 30 degrees: -90
		// becomes -60.
		TouchFrame(wheel, 200, 100, TouchPhase.Moved);
		Assert.Equal(-60, wheel.GetAngle(), 4);
		// A frame with no touch lets go too: the next move springs back.
		TouchFrame(wheel, 115, 200, TouchPhase.Began);
		TouchFrame(wheel, 200, 115, TouchPhase.Moved);
		// With no touch at all, the angle holds at -90 for this frame.
		Input.touches = new Touch[0];
		wheel.Update();
		Assert.Equal(-90, wheel.GetAngle(), 4);
		TouchFrame(wheel, 200, 100, TouchPhase.Moved);
		Assert.Equal(-60, wheel.GetAngle(), 4);
		Assert.Equal(-0.12f, PlayerPrefs.GetFloat("SteeringInput"), 4);
		// With controls 1 the wheel still turns, but nothing is stored or drawn.
		PlayerPrefs.SetInt("controls", 1);
		TouchFrame(wheel, 115, 200, TouchPhase.Began);
		TouchFrame(wheel, 200, 115, TouchPhase.Moved);
		// Still -0.12, though the wheel was turned to -90.
		Assert.Equal(-0.12f, PlayerPrefs.GetFloat("SteeringInput"), 4);
		wheel.OnGUI();
		Assert.Empty(GUI.drawn);
		PlayerPrefs.SetInt("controls", 0);
	}
}
