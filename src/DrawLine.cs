/*
 * Builds a flat strip mesh along a polyline on a child "Line" object. CreatePolygon turns each
 * input point into two vertices: the point itself, and an offset point lineWidth away on the side
 * with non-negative y. It then joins neighbouring pairs with two triangles. End points are offset
 * straight across their segment by GetVertical, and inner points by the corner anchor from
 * GetAnchor. Reset destroys that child through UISystem and drops the reference.
 */
using UnityEngine;

public class DrawLine : MonoBehaviour {
	public Material material;
	private GameObject lineObject;
    /// <summary>
    /// Distance in local units between a point and its paired offset vertex; the corner anchors
    /// scale with it too.
    /// </summary>
    public int lineWidth = 16;

	// Mesh parts
	private Mesh mesh;
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	/// <summary>
	/// Vertex 2i is input point i and vertex 2i+1 is its offset partner; uvs and triangles follow
	/// this layout.
	/// </summary>
	private Vector3[] vertices;
	private Vector2[] uvs;
	private int[] triangles;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private Mesh CreateMesh() {
		Mesh mesh = new Mesh();
		return mesh;
	}
	
	public void Reset() {
		if (lineObject != null) {
			UISystem.Instance.DestroyUIPrefab(lineObject);
		}
		lineObject = null;
	}
	
	public void CreatePolygon(Vector2[] datas) {
		mesh = CreateMesh();
		lineObject = new GameObject("Line");
		lineObject.transform.parent = this.transform;
    	// Copies this object's layer so the line is drawn and culled like its parent; scale is
    	// copied and the position is zeroed so it sits on the parent.
    	lineObject.layer = gameObject.layer;
		lineObject.transform.localScale = this.transform.localScale;
		lineObject.transform.localPosition = Vector3.zero;
		meshFilter = lineObject.AddComponent<MeshFilter>();
		meshFilter.mesh = mesh;
		meshFilter.mesh.name = "Line";
		meshRenderer = lineObject.AddComponent<MeshRenderer>();
		meshRenderer.material = material;
		
        // A single point is widened into a 4-unit horizontal segment so the end calculations below
        // always have two points; an empty array throws at datas[0].
        if (datas.Length == 1)
        {
            Vector2 _temp = datas[0];
            _temp.x += 4;
            datas = new Vector2[2] { datas[0], _temp };
        }
		vertices = new Vector3[datas.Length * 2];
		uvs = new Vector2[vertices.Length];
		// Two triangles per segment, so 3 points give 6 vertices and 12 indices.
		triangles = new int[(datas.Length - 1) * 2 * 3];
		
		vertices[0] = datas[0];
		// The first segment's direction, turned a quarter turn, gives the start offset.
		Vector2 vertical = GetVertical(datas[0] - datas[1]);
		vertical = datas[0] + vertical.normalized * lineWidth;
		vertices[1] = new Vector3(vertical.x, vertical.y, 0f);
		// Only inner points get a corner anchor; with two points this loop does not run.
		for (int i = 1; i < datas.Length - 1; i ++) {
			Vector2 data0 = datas[i - 1];
			Vector2 data1 = datas[i];
			Vector2 data2 = datas[i + 1];
			Vector3 pos = GetAnchor(data0, data1, data2);
			int idx = 2 * i;
			vertices[idx] = data1;
			vertices[idx + 1] = pos;
		}
		vertices[vertices.Length - 2] = datas[datas.Length - 1];
		vertical = GetVertical(datas[datas.Length - 1] - datas[datas.Length - 2]);
		vertical = datas[datas.Length - 1] + vertical.normalized * lineWidth;
		vertices[vertices.Length - 1] = new Vector3(vertical.x, vertical.y, 0f);
		
		// triangle indexs
		for (int i = 0; i < datas.Length - 1; i ++) {
			int idx = 2 * i;
			int tidx = 6 * i;
			// Quad for segment i is (idx, idx+1, idx+2) and (idx+1, idx+3, idx+2); for i = 1 that
			// is 2,3,4 and 3,5,4.
			triangles[tidx + 0] = idx;
			triangles[tidx + 1] = idx + 1;
			triangles[tidx + 2] = idx + 2;
			triangles[tidx + 3] = idx + 1;
			triangles[tidx + 4] = idx + 3;
			triangles[tidx + 5] = idx + 2;
		}
		
		//set uv
		for (int i = 0; i < uvs.Length; i++)
		{
			int m = i % 2;
		    // For 3 points uvs.Length is 6, so du = 1 / (3 - 1) = 0.5 and the points get u = 0,
		    // 0.5 and 1.
		    float du = 1.0f / (uvs.Length / 2 - 1); 
			if (m == 0)
			{
                // The point index i / 2 is used, so u runs from 0 at the first point to 1 at
                // the last, the same for both vertices of a point.
                uvs[i].x = (i / 2) * du;
				// Even vertices lie on the input line and get v = 0; odd offset vertices get v = 1
				// below.
				uvs[i].y =0.0f;
			}
			if (m == 1)
			{
                uvs[i].x = (i / 2) * du;
				uvs[i].y = 1;
			}
		}
		//generate
		meshFilter.mesh.vertices = vertices;
		meshFilter.mesh.uv = uvs;
		meshFilter.mesh.triangles = triangles;
		
		meshFilter.mesh.RecalculateNormals();
		meshFilter.mesh.RecalculateBounds();
		meshFilter.mesh.Optimize();
	}
	
	/// <summary>
	/// Places a corner vertex from the normalized directions to both neighbours. When they are
	/// nearly perpendicular, the anchor sits 1.2 × lineWidth along the swapped components of
	/// direction0. Otherwise it lies on the bisector at lineWidth / sin(half angle), so it stays
	/// lineWidth from both segments. For a 60° corner the dot is cos 30° ≈ 0.866 and the length is
	/// 0.5, so with width 16 the anchor lies 32 away.
	/// </summary>
	private Vector2 GetAnchor(Vector2 data0, Vector2 data1, Vector2 data2) {
		Vector2 direction0 = data0 - data1;
		Vector2 direction1 = data2 - data1;
		direction0.Normalize();
		direction1.Normalize();
		bool isvertical = IsVertical(direction0, direction1);
		Vector2 addition;
		if (isvertical) {
			addition.x = direction0.y;
			addition.y = direction0.x;
		} else {
			addition = direction0 + direction1;
		}
		// Flipped to non-negative y so anchors fall on the same side as GetVertical's end offsets.
		if (addition.y < 0) {
			addition = -addition;
		}
		addition.Normalize();
		Vector2 res;
		if (isvertical) {
			res = data1 + addition * lineWidth * 1.2f;
		} else {
			float dot = Vector2.Dot(addition, direction0);
			float length = Mathf.Sqrt(1 - dot * dot);
			// The 0.1 floor caps the distance at ten times lineWidth for very sharp corners.
			length = Mathf.Max(0.1f, length);
			float factor = lineWidth / length;
			res = data1 + addition * factor;
		}
		return res;
	}
	
	/// <summary>
	/// Rotates v a quarter turn to (-y, x), then flips it to non-negative y, so (1,0) and (-1,0)
	/// both give (0,1).
	/// </summary>
	private Vector2 GetVertical(Vector2 v) {
		Vector2 vertical;
		vertical.x = -v.y;
		vertical.y = v.x;
		if (vertical.y < 0) {
			vertical = -vertical;
		}
		return vertical;
	}
	
	private bool IsVertical(Vector2 v1, Vector2 v2) {
		// True when two unit vectors are within about 1.1° of a right angle.
		return Mathf.Abs(Vector2.Dot(v1, v2)) < 0.02f;
	}
	
	public Vector3 TransformPoint(Vector3 localpos) {
		return transform.TransformPoint(localpos);
	}
	
}
