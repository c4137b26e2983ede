using UnityEngine;

/// <summary>
/// Rebuilds a 10 by 10 plane as a thin box of the given thickness and maps one texture rectangle
/// onto it.
/// </summary>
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
		MeshCollider itsCollider;
		var itsVertices = new Vector3[] {new Vector3(5, itsThickness / 2, -5), new Vector3(-5, itsThickness / 2, -5), new Vector3(5, itsThickness / 2, 5), new Vector3(-5, itsThickness / 2, 5), new Vector3(5, -itsThickness / 2, -5), new Vector3(-5, -itsThickness / 2, -5), new Vector3(5, -itsThickness / 2, 5), new Vector3(-5, -itsThickness / 2, 5)};
		// Top face uses vertices 0–3 and bottom face 4–7; the four side faces follow.
		var itsTriangles = new int[] {0, 1, 2, 1, 3, 2, 5, 4, 7, 4, 6, 7, 1, 5, 3, 5, 7, 3, 0, 4, 1, 4, 5, 1, 3, 7, 2, 7, 6, 2, 2, 6, 0, 6, 4, 0};
		var itsTangent = new Vector4[] {new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1), new Vector4(-1, 0, 0, -1)};
		itsMesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		itsMesh.Clear();
		itsMesh.vertices = itsVertices;
		itsMesh.triangles = itsTriangles;
		itsMesh.RecalculateBounds();
		itsMesh.RecalculateNormals();
		// Tangents are set after RecalculateNormals, all pointing along -x with w -1.
		itsMesh.tangents = itsTangent;
		SetupUV();
		itsCollider = (MeshCollider)GetComponent(typeof(MeshCollider));
		// A disabled collider is enabled briefly so the mesh assignment is applied, then restored
		// to its disabled state.
		if (itsCollider) {
			if (itsCollider.enabled) {
				itsCollider.sharedMesh = itsMesh;
			}
			else {
				itsCollider.enabled = true;
				itsCollider.sharedMesh = itsMesh;
				itsCollider.enabled = false;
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
		Vector2[] itsUVs;
		left = Mathf.Clamp(itsUvRect.xMin, 0, 1);
		right = Mathf.Clamp(itsUvRect.xMax, 0, 1);
		// The y values are flipped, so yMin of the rect maps to the top edge of the texture.
		top = 1 - Mathf.Clamp(itsUvRect.yMin, 0, 1);
		bottom = 1 - Mathf.Clamp(itsUvRect.yMax, 0, 1);
		itsUVs = new Vector2[8];
		// Direction picks one of four 90-degree rotations of the rectangle on the top face; any
		// value other than 0–2 falls to the last one.
		switch (itsUvDirection) {
			case 0:
				itsUVs[0] = new Vector2(left, top);
				itsUVs[1] = new Vector2(right, top);
				itsUVs[2] = new Vector2(left, bottom);
				itsUVs[3] = new Vector2(right, bottom);
				break;
			case 1:
				itsUVs[1] = new Vector2(left, top);
				itsUVs[3] = new Vector2(right, top);
				itsUVs[0] = new Vector2(left, bottom);
				itsUVs[2] = new Vector2(right, bottom);
				break;
			case 2:
				itsUVs[3] = new Vector2(left, top);
				itsUVs[2] = new Vector2(right, top);
				itsUVs[1] = new Vector2(left, bottom);
				itsUVs[0] = new Vector2(right, bottom);
				break;
			default:
				itsUVs[2] = new Vector2(left, top);
				itsUVs[0] = new Vector2(right, top);
				itsUVs[3] = new Vector2(left, bottom);
				itsUVs[1] = new Vector2(right, bottom);
				break;
		}
		// The bottom face copies the top face UVs, vertex for vertex.
		itsUVs[4] = itsUVs[0];
		itsUVs[5] = itsUVs[1];
		itsUVs[6] = itsUVs[2];
		itsUVs[7] = itsUVs[3];
		itsMesh.uv = itsUVs;
	}
}
