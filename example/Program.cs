// Plays the Unity engine's part for the three scripts: creates their objects, sets the inspector
// values and the input, calls their event methods frame by frame and prints what they produced.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Console.WriteLine("== Skidmarks: one strip of four marks and one with a negative intensity");
		var skidmarks = new GameObject().AddComponent<Skidmarks>();
		// Awake is called by hand, before any mark is added, since AddComponent here runs no event
		// method.
		skidmarks.Awake();
		// -1 starts a new strip. Each call returns the new mark's index, which is passed as the
		// next call's last, so the four marks join into one strip of three quads.
		int last = -1;
		for (int z = 0; z < 4; z++)
		{
			last = skidmarks.AddSkidMark(new Vector3(0, 0, z), new Vector3(0, 1, 0), 0.8f, 0.5f, last);
			Console.WriteLine("mark at z " + z + ": index " + last);
		}
		// An intensity below zero adds no mark and returns -1.
		Console.WriteLine("negative intensity: index " + skidmarks.AddSkidMark(new Vector3(5, 0, 0), new Vector3(0, 1, 0), -1, 0.5f, -1));
		// LateUpdate builds the mesh from the marks added so far, so it has to run before the mesh
		// is read.
		skidmarks.LateUpdate();
		Mesh mesh = ((MeshFilter) skidmarks.GetComponent(typeof(MeshFilter))).mesh;
		// Each quad has four corners, so three quads give 12 vertices.
		Console.WriteLine("mesh: " + mesh.vertices.Length / 4 + " quads");
		for (int i = 0; i < mesh.vertices.Length; i++)
			Console.WriteLine(string.Format("  quad {0} corner {1}: ({2:0.00}, {3:0.00}, {4:0.00}) alpha {5:0.00}", i / 4, i % 4, mesh.vertices[i].x, mesh.vertices[i].y, mesh.vertices[i].z, mesh.colors[i].a));

		Console.WriteLine("== TouchSteeringJS on Android: press on top of the wheel, drag clockwise, release");
		// The screen size decides where the wheel sits. The half-second frame makes each
		// spring-back step half of wheelFreeSpeed. Android makes SteerAngle follow the drag
		// instead of the Horizontal axis.
		Screen.width = 800;
		Screen.height = 600;
		Time.deltaTime = 0.5f;
		Application.platform = RuntimePlatform.Android;
		var wheel = new GameObject().AddComponent<TouchSteeringJS>();
		wheel.wheelTexture = new Texture2D(256, 256);
		// Start runs after the texture is set and before the first Update, the order Unity would
		// use.
		wheel.Start();
		// The wheel's centre is at (597, 203) in screen space.
		var mouse = new[] { new Vector3(597, 303, 0), new Vector3(697, 203, 0), new Vector3(687, 113, 0), new Vector3(687, 113, 0), new Vector3(687, 113, 0), new Vector3(687, 113, 0), new Vector3(687, 113, 0) };
		// Frame 0 presses at the top and frame 1 drags a quarter turn clockwise to the right.
		// Frame 2 goes on to 135 degrees, frame 3 releases there, and frames 4 to 6 let the wheel
		// spring back.
		for (int frame = 0; frame < mouse.Length; frame++)
		{
			Input.mousePosition = mouse[frame];
			// The button counts as pressed only in frame 0 and released only in frame 3; -1 means
			// no button this frame.
			Input.mouseButtonDown = frame == 0 ? 0 : -1;
			Input.mouseButtonUp = frame == 3 ? 0 : -1;
			wheel.Update();
			// Each frame also runs OnGUI through Draw, to show the turn the wheel is drawn with.
			Console.WriteLine("frame " + frame + ": SteerAngle " + PlayerPrefs.GetFloat("SteerAngle") + ", " + Draw(wheel.OnGUI));
			if (frame == 2)
				Console.WriteLine("GetAngle returned " + wheel.GetAngle());
		}

		Console.WriteLine("== TouchSteeringJS1: a touch begins on top of the wheel, moves clockwise, ends");
		var touchWheel = new GameObject().AddComponent<TouchSteeringJS1>();
		touchWheel.wheelTexture = new Texture2D(256, 256);
		touchWheel.Start();
		// The wheel's centre is at (115, 115) in screen space.
		var touches = new[] { new Vector2(115, 200), new Vector2(200, 115), new Vector2(175, 55), new Vector2(175, 55) };
		// Frames 4 to 6 have no touch at all, so the wheel is free to spring back.
		for (int frame = 0; frame < 7; frame++)
		{
			if (frame < touches.Length)
				Input.touches = new[] { new Touch { fingerId = 0, position = touches[frame], phase = frame == 0 ? TouchPhase.Began : frame == 3 ? TouchPhase.Ended : TouchPhase.Moved } };
			else
				Input.touches = new Touch[0];
			touchWheel.Update();
			Console.WriteLine("frame " + frame + ": angle " + touchWheel.GetAngle() + ", SteeringInput " + PlayerPrefs.GetFloat("SteeringInput") + ", " + Draw(touchWheel.OnGUI));
		}
	}

	// Calls onGUI and tells what it drew: the rect and the turn of the matrix in force.
	private static string Draw(Action onGUI)
	{
		// Cleared first, so only this call's draws are reported.
		GUI.drawn.Clear();
		onGUI();
		string s = "drew";
		foreach (var d in GUI.drawn)
			s += string.Format(" rect ({0}, {1}, {2}, {3}) turned {4:0.#} degrees", d.position.x, d.position.y, d.position.width, d.position.height, Math.Atan2(d.matrix.m10, d.matrix.m00) * 180 / Math.PI);
		return GUI.drawn.Count == 0 ? "drew nothing" : s;
	}
}
