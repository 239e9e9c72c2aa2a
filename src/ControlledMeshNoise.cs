/*
 * Animates target meshes by displacing every vertex with Perlin noise each frame. Start caches
 * each target's mesh and copies its original vertices. Update rebuilds all vertices from those
 * originals plus time-driven noise, writes them back and recomputes normals and bounds.
 * CMNVertexInfo holds one target's original and working vertex arrays.
 */
using UnityEngine;

public class ControlledMeshNoise : MonoBehaviour {
	public GameObject[] targets;
	public float speed = 1f;
	public float scale = 1f;
	
	private Mesh[] meshes;
	private CMNVertexInfo[] targets_vertexinfo;
	private Perlin noise;
	private Vector3 timev = new Vector3();
	
	// Use this for initialization
	void Start () {
		noise = new Perlin();
		
		targets_vertexinfo = new CMNVertexInfo[targets.Length];
		meshes = new Mesh[targets.Length];
		
		for(int i = 0; i < targets.Length; i++) {
			targets_vertexinfo[i] = new CMNVertexInfo();
			MeshFilter meshFilter = targets[i].GetComponent<MeshFilter>();
			// MeshFilter.mesh gives this object its own mesh instance, so edits don't reach the
			// shared asset.
			meshes[i] = meshFilter.mesh;
			// These positions are never changed, so offsets don't pile up from frame to frame.
			targets_vertexinfo[i].baseVertices = meshes[i].vertices;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// A distinct offset per axis gives x, y and z their own noise samples at the same time.
		timev.x = Time.time * speed + 0.1454353f;
		timev.y = Time.time * speed + 0.254325f;
		timev.z = Time.time * speed + 0.03551f;
		
		for(int t = 0; t < targets.Length; t++) {
			targets_vertexinfo[t].vertices = new Vector3[targets_vertexinfo[t].baseVertices.Length];
			
			for (int i = 0; i < targets_vertexinfo[t].vertices.Length; i++) {
				Vector3 vertex = targets_vertexinfo[t].baseVertices[i];
				
				// Noise is sampled at the vertex position shifted by time, so nearby vertices move
				// alike. scale sets how far they move.
				vertex.x += noise.Noise(timev.x + vertex.x, timev.x + vertex.y, timev.x + vertex.z) * scale;
				vertex.y += noise.Noise(timev.y + vertex.x, timev.y + vertex.y, timev.y + vertex.z) * scale;
				vertex.z += noise.Noise(timev.z + vertex.x, timev.z + vertex.y, timev.z + vertex.z) * scale;
				
				targets_vertexinfo[t].vertices[i] = vertex;
			}
			
			meshes[t].vertices = targets_vertexinfo[t].vertices;
			// The vertices have moved, so normals and bounds are recomputed for lighting and
			// culling.
			meshes[t].RecalculateNormals();
			meshes[t].RecalculateBounds();
		}
	}
}

public class CMNVertexInfo {
	public Vector3[] baseVertices;
	public Vector3[] vertices;
}
