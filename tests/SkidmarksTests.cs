/*
 * Checks Skidmarks through its mesh. Each test builds one with a given buffer size, adds marks
 * linked by the index each call returns, runs LateUpdate and reads the MeshFilter's mesh. The
 * tests expect corners spread half the width to each side of the strip and alpha taken from the
 * intensity, held to 1. They also expect links to overwritten marks to be dropped.
 */
using UnityEngine;
using Xunit;

// The stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SkidmarksTests
{
	private static Vector3 up = new Vector3(0, 1, 0);

	private static Skidmarks Create(int maxMarks)
	{
		var skidmarks = new GameObject().AddComponent<Skidmarks>();
		skidmarks.maxMarks = maxMarks;
		skidmarks.Awake();
		return skidmarks;
	}

	private static Mesh MeshOf(Skidmarks skidmarks)
	{
		return ((MeshFilter) skidmarks.GetComponent(typeof(MeshFilter))).mesh;
	}

	/// <summary>
	/// Width 1 puts the corners at x -0.5 and 0.5. Each corner is expected 0.02 above the marks,
	/// which lie at y 0, to four decimals.
	/// </summary>
	private static void AssertCorner(float x, float z, Vector3 v)
	{
		Assert.Equal(x, v.x, 4);
		Assert.Equal(0.02f, v.y, 4);
		Assert.Equal(z, v.z, 4);
	}

	[Fact]
	public void StripOfThreeMarksGivesTwoQuads()
	{
		var skidmarks = Create(1024);
		int last = -1;
		for (int z = 0; z < 3; z++)
		{
			last = skidmarks.AddSkidMark(new Vector3(0, 0, z), up, 0.5f, 1, last);
			Assert.Equal(z, last);
		}
		skidmarks.LateUpdate();
		Mesh mesh = MeshOf(skidmarks);
		// Three linked marks give two quads, since the first mark has no earlier one to join: 8
		// vertices.
		Assert.Equal(8, mesh.vertices.Length);
		for (int q = 0; q < 2; q++)
		{
			AssertCorner(-0.5f, q, mesh.vertices[q * 4]);
			AssertCorner(0.5f, q, mesh.vertices[q * 4 + 1]);
			AssertCorner(-0.5f, q + 1, mesh.vertices[q * 4 + 2]);
			AssertCorner(0.5f, q + 1, mesh.vertices[q * 4 + 3]);
		}
		// Each quad's corners 0 to 3 form the triangles (0, 2, 1) and (2, 3, 1), offset by 4 for
		// each further quad.
		Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 4, 6, 5, 6, 7, 5 }, mesh.triangles);
		Assert.Equal(1f, mesh.uv[3].x);
		Assert.Equal(1f, mesh.uv[3].y);
		Assert.All(mesh.colors, c => Assert.Equal(0.5f, c.a));
		// Nothing new: the mesh is left as it is.
		var vertices = mesh.vertices;
		skidmarks.LateUpdate();
		Assert.Same(vertices, mesh.vertices);
	}

	[Fact]
	public void IntensityOutsideZeroToOne()
	{
		var skidmarks = Create(1024);
		Assert.Equal(-1, skidmarks.AddSkidMark(new Vector3(0, 0, 0), up, -0.5f, 1, -1));
		int last = skidmarks.AddSkidMark(new Vector3(0, 0, 0), up, 2, 1, -1);
		Assert.Equal(0, last);
		// A negative intensity returns -1 even with a valid last index.
		Assert.Equal(-1, skidmarks.AddSkidMark(new Vector3(0, 0, 1), up, -0.5f, 1, last));
		skidmarks.AddSkidMark(new Vector3(0, 0, 1), up, 2, 1, last);
		skidmarks.LateUpdate();
		Mesh mesh = MeshOf(skidmarks);
		Assert.Equal(4, mesh.vertices.Length);
		// Intensity 2 is held to alpha 1.
		Assert.All(mesh.colors, c => Assert.Equal(1f, c.a));
	}

	[Fact]
	public void OverwrittenLinksMakeNoQuadAndTheOlderHalfFades()
	{
		// Seven marks in a buffer of four keep marks 3 to 6; only 5 and 6 link past 7 - 4, and the
		// fade runs from 3 to 5.
		var skidmarks = Create(4);
		int last = -1;
		for (int z = 0; z < 7; z++)
			last = skidmarks.AddSkidMark(new Vector3(0, 0, z), up, 1, 1, last);
		skidmarks.LateUpdate();
		Mesh mesh = MeshOf(skidmarks);
		Assert.Equal(8, mesh.vertices.Length);
		// The first quad runs from mark 4 to mark 5. Mark 4 lies halfway through the fade from 3
		// to 5, so its alpha is 0.5, while mark 5 keeps 1.
		AssertCorner(-0.5f, 4, mesh.vertices[0]);
		Assert.Equal(0.5f, mesh.colors[0].a, 4);
		Assert.Equal(1f, mesh.colors[4].a, 4);
	}
}
