/*
 * Rebuilds the object's mesh as a flat 10 by 10 box, itsThickness thick and centred on the origin,
 * and maps one clamped rectangle of the texture onto its top and bottom. Awake writes the
 * vertices, triangles and tangents, SetupUV then writes the UVs, and Awake hands the mesh to a
 * MeshCollider if there is one. SetUV changes the rectangle or its turn later.
 */
using UnityEngine;

[System.Serializable]
public class PlaneToPanel : MonoBehaviour
{
	public float itsThickness;
	public Rect itsUvRect;
	public int itsUvDirection;
	private Mesh itsMesh;
	
	public PlaneToPanel()
	{
		itsThickness = 0.001f;
		itsUvRect = new Rect(0, 0, 1, 1);
	}
	
	public virtual void Awake()
	{
		MeshCollider theCollider;
		// Vertices 0 to 3 form the top face and 4 to 7 the same corners below; the side faces
		// reuse these corners.
		var theVertices = new Vector3[] {new Vector3(5, itsThickness / 2, -5), new Vector3(-5, itsThickness / 2, -5), new Vector3(5, itsThickness / 2, 5), new Vector3(-5, itsThickness / 2, 5), new Vector3(5, -itsThickness / 2, -5), new Vector3(-5, -itsThickness / 2, -5), new Vector3(5, -itsThickness / 2, 5), new Vector3(-5, -itsThickness / 2, 5)};
		var theTriangles = new int[] {0, 1, 2, 1, 3, 2, 5, 4, 7, 4, 6, 7, 1, 5, 3, 5, 7, 3, 0, 4, 1, 4, 5, 1, 3, 7, 2, 7, 6, 2, 2, 6, 0, 6, 4, 0};
		var theTangents = new Vector4[] {new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1)};
		itsMesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		itsMesh.Clear();
		itsMesh.vertices = theVertices;
		itsMesh.triangles = theTriangles;
		itsMesh.RecalculateBounds();
		itsMesh.RecalculateNormals();
		itsMesh.tangents = theTangents;
		SetupUV();
		theCollider = (MeshCollider)GetComponent(typeof(MeshCollider));
		if (theCollider) {
			// A disabled collider is enabled only for the assignment, so it ends in the enabled
			// state it was found in.
			if (theCollider.enabled) {
				theCollider.sharedMesh = itsMesh;
			}
			else {
				theCollider.enabled = true;
				theCollider.sharedMesh = itsMesh;
				theCollider.enabled = false;
			}
		}
	}
	
	public virtual void SetUV(Rect theRect, int theDirection)
	{
		itsUvRect = theRect;
		itsUvDirection = theDirection;
		SetupUV();
	}
	
	private void SetupUV()
	{
		var left = default(float);
		var right = default(float);
		var top = default(float);
		var bottom = default(float);
		Vector2[] theUVs;
		left = Mathf.Clamp(itsUvRect.xMin, 0, 1);
		right = Mathf.Clamp(itsUvRect.xMax, 0, 1);
		// Rect y is flipped, so yMin 0 maps to v 1; for example, rect (0, 0, 0.5, 0.5) gives left
		// 0, right 0.5, top 1 and bottom 0.5.
		top = 1 - Mathf.Clamp(itsUvRect.yMin, 0, 1);
		bottom = 1 - Mathf.Clamp(itsUvRect.yMax, 0, 1);
		theUVs = new Vector2[8];
		// Each case puts the same four UVs on the top corners, turned one corner further; any
		// value other than 0 to 2 acts as 3.
		switch (itsUvDirection) {
			case 0:
				theUVs[0] = new Vector2(left, top);
				theUVs[1] = new Vector2(right, top);
				theUVs[2] = new Vector2(left, bottom);
				theUVs[3] = new Vector2(right, bottom);
				break;
			case 1:
				theUVs[1] = new Vector2(left, top);
				theUVs[3] = new Vector2(right, top);
				theUVs[0] = new Vector2(left, bottom);
				theUVs[2] = new Vector2(right, bottom);
				break;
			case 2:
				theUVs[3] = new Vector2(left, top);
				theUVs[2] = new Vector2(right, top);
				theUVs[1] = new Vector2(left, bottom);
				theUVs[0] = new Vector2(right, bottom);
				break;
			default:
				theUVs[2] = new Vector2(left, top);
				theUVs[0] = new Vector2(right, top);
				theUVs[3] = new Vector2(left, bottom);
				theUVs[1] = new Vector2(right, bottom);
				break;
		}
		theUVs[4] = theUVs[0];
		theUVs[5] = theUVs[1];
		theUVs[6] = theUVs[2];
		theUVs[7] = theUVs[3];
		itsMesh.uv = theUVs;
	}
}
