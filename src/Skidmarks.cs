/*
 * Builds one mesh of skid-mark strips from points passed to AddSkidMark. Marks live in a fixed
 * ring of maxMarks markSection objects. Each call fills the next slot and returns a running index,
 * which the caller passes back as lastIndex to chain the next point onto the same strip, or -1 to
 * start a new strip. AddSkidMark only sets a dirty flag, and LateUpdate rebuilds the whole mesh at
 * most once per frame, with one quad per linked pair and older quads fading out.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class Skidmarks : MonoBehaviour
{
	public int maxMarks = 1024;
	public float groundOffset = 0.02f;
	public float minDistance = 0.1f;
	private int indexShift;
	private int numMarks;
	private markSection[] skidmarks = null;
	private bool updated = false;

	public virtual void Awake()
	{
		// Every slot is filled up front, so AddSkidMark and LateUpdate can reuse any slot without
		// checking for null.
		skidmarks = new markSection[maxMarks];
		for (int i = 0; i < maxMarks; i++)
			skidmarks[i] = new markSection();
		MeshFilter f = (MeshFilter) GetComponent(typeof(MeshFilter));
		if ((object) f.mesh == (object) null)
			f.mesh = new Mesh();
	}

	public virtual int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex)
	{
		if (intensity > 1)
			intensity = 1f;
		if (intensity < 0)
			return -1;
		// numMarks counts every mark ever added, so the slot wraps. With maxMarks 1024 and
		// numMarks 1030, this call overwrites slot 6.
		markSection mark = skidmarks[numMarks % maxMarks];
		mark.pos = pos + (normal * groundOffset);
		mark.normal = normal;
		mark.intensity = intensity;
		mark.lastIndex = lastIndex;
		// The edges are spread width/2 to each side along the cross product of the travel
		// direction and the normal, so the strip lies across the direction of travel.
		if (lastIndex != -1)
		{
			markSection lastMark = skidmarks[lastIndex % maxMarks];
			var connectVec = mark.pos - lastMark.pos;
			var extentDir = Vector3.Cross(connectVec, normal).normalized;
			mark.posl = mark.pos + ((extentDir * width) * 0.5f);
			mark.posr = mark.pos - ((extentDir * width) * 0.5f);
			mark.tangent = new Vector4(extentDir.x, extentDir.y, extentDir.z, 1);
			// A strip's first mark has no direction of its own, so it takes the edges and tangent
			// of its first successor.
			if (lastMark.lastIndex == -1)
			{
				lastMark.tangent = mark.tangent;
				lastMark.posl = lastMark.pos + ((extentDir * width) * 0.5f);
				lastMark.posr = lastMark.pos - ((extentDir * width) * 0.5f);
			}
		}
		numMarks++;
		updated = true;
		// The running index, not the slot, is returned, so the age test and fade in LateUpdate can
		// compare it with numMarks.
		return numMarks - 1;
	}

	public virtual void LateUpdate()
	{
		if (!updated)
			return;
		updated = false;
		MeshFilter f = (MeshFilter) GetComponent(typeof(MeshFilter));
		var m = f.mesh;
		m.Clear();
		int quadCount = 0;
		// Only slots filled so far are scanned. A mark makes a quad only if it has a predecessor
		// whose running index is greater than numMarks - maxMarks.
		for (int i = 0; i < numMarks && i < maxMarks; i++)
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
				quadCount++;
		var vertices = new Vector3[quadCount * 4];
		var normals = new Vector3[quadCount * 4];
		var tangents = new Vector4[quadCount * 4];
		var colors = new Color[quadCount * 4];
		var uvs = new Vector2[quadCount * 4];
		var triangles = new int[quadCount * 6];
		quadCount = 0;
		for (int i = 0; i < numMarks && i < maxMarks; i++)
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
			{
				var mark = skidmarks[i];
				var lastMark = skidmarks[mark.lastIndex % maxMarks];
				vertices[quadCount * 4 + 0] = lastMark.posl;
				vertices[quadCount * 4 + 1] = lastMark.posr;
				vertices[quadCount * 4 + 2] = mark.posl;
				vertices[quadCount * 4 + 3] = mark.posr;
				normals[quadCount * 4 + 0] = lastMark.normal;
				normals[quadCount * 4 + 1] = lastMark.normal;
				normals[quadCount * 4 + 2] = mark.normal;
				normals[quadCount * 4 + 3] = mark.normal;
				tangents[quadCount * 4 + 0] = lastMark.tangent;
				tangents[quadCount * 4 + 1] = lastMark.tangent;
				tangents[quadCount * 4 + 2] = mark.tangent;
				tangents[quadCount * 4 + 3] = mark.tangent;
				// Older quads fade by their predecessor's index. With maxMarks 1024 and numMarks
				// 2000, the range is 976 to 1488, so lastIndex 1232 gives 0.5 and anything from
				// 1488 up gives 1.
				float fadeOut = Mathf.InverseLerp(numMarks - maxMarks, numMarks - (maxMarks / 2), mark.lastIndex);
				colors[quadCount * 4 + 0] = new Color(0, 0, 0, lastMark.intensity * fadeOut);
				colors[quadCount * 4 + 1] = new Color(0, 0, 0, lastMark.intensity * fadeOut);
				colors[quadCount * 4 + 2] = new Color(0, 0, 0, mark.intensity * fadeOut);
				colors[quadCount * 4 + 3] = new Color(0, 0, 0, mark.intensity * fadeOut);
				uvs[quadCount * 4 + 0] = new Vector2(0, 0);
				uvs[quadCount * 4 + 1] = new Vector2(1, 0);
				uvs[quadCount * 4 + 2] = new Vector2(0, 1);
				uvs[quadCount * 4 + 3] = new Vector2(1, 1);
				// Each quad is two triangles, (0,2,1) and (2,3,1), and the entries are written out
				// of slot order to give that winding.
				triangles[quadCount * 6 + 0] = quadCount * 4 + 0;
				triangles[quadCount * 6 + 2] = quadCount * 4 + 1;
				triangles[quadCount * 6 + 1] = quadCount * 4 + 2;
				triangles[quadCount * 6 + 3] = quadCount * 4 + 2;
				triangles[quadCount * 6 + 5] = quadCount * 4 + 1;
				triangles[quadCount * 6 + 4] = quadCount * 4 + 3;
				quadCount++;
			}
		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// current vertex count.
		m.vertices = vertices;
		m.normals = normals;
		m.tangents = tangents;
		m.triangles = triangles;
		m.colors = colors;
		m.uv = uvs;
	}

	public virtual void Main()
	{
	}
}

/// <summary>
/// One section of a skid-mark strip: the point, its edges and the index of the mark before it
/// (-1 for a strip's first mark).
/// </summary>
[Serializable]
public class markSection
{
	public Vector3 pos;
	public Vector3 normal;
	public Vector4 tangent;
	public Vector3 posl;
	public Vector3 posr;
	public float intensity;
	public int lastIndex;
}
