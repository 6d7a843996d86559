/*
 * Builds one mesh of fading tyre-track quads from a fixed ring of sections. Callers pass the index
 * returned by their previous AddSkidMark call, or -1 to start a new track. Each section is written
 * into slot numMarks % maxMarks, overwriting the oldest. AddSkidMark sets a dirty flag, and
 * LateUpdate then rebuilds the whole mesh at most once per frame from every section whose
 * predecessor has not yet been overwritten.
 */
using UnityEngine;

[System.Serializable]
public class markSection  {

// Position of skidmark vertices:
	public Vector3 pos = Vector3.zero;
// Normal of skidmark vertices:
   	public Vector3 normal = Vector3.zero;
// Tangent of skidmark vertices:
	public Vector4 tangent = Vector4.zero;
// Left and right side coordinates of skidmark section:
	public Vector3 posl = Vector3.zero;
	public Vector3 posr = Vector3.zero;
// Track intensity, value ranges from 0 to 1.
   	public float intensity;
// Used to check if adjacent section is active:
   	public int lastIndex;
}

[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class Skidmarks2 : MonoBehaviour {
public int maxMarks = 1024;
// Increase global skidmark offset over terrain to prevent clipping:
public float groundOffset = 0.02f;
// Minimal distance between to skidmark sections:
public float minDistance = 0.1f;

private int indexShift = 0;
/// <summary>
/// Running total of sections ever added; it is never wrapped, so it also serves as the index handed
/// back to callers.
/// </summary>
private int numMarks;
private markSection[] skidmarks;
/// <summary>
/// Dirty flag, set by AddSkidMark and cleared by LateUpdate.
/// </summary>
private bool updated;
void Awake() {
   // All sections are allocated up front, so AddSkidMark only overwrites fields and never
   // allocates.
   skidmarks = new markSection[maxMarks];
   for(int i = 0; i < maxMarks; i++)
      skidmarks[i] = new markSection();
   MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
   if(filter.mesh == null)
      filter.mesh = new Mesh();
}

// Add a new skidmark section
public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex) { 
   if(intensity > 1)
      intensity = 1;
   // A negative intensity is rejected with -1, which the caller can pass back to start a new
   // track.
   if(intensity < 0)
      return -1;
	
   // Wraps into the ring, e.g. maxMarks 1024 and numMarks 1030 give slot 6.
   markSection curr = skidmarks[numMarks % maxMarks];
   curr.pos = pos + normal * groundOffset;
   curr.normal = normal;
   curr.intensity = intensity;
   curr.lastIndex = lastIndex;
   
   if(lastIndex != -1) {
      markSection last = skidmarks[lastIndex % maxMarks];
      Vector3 dir = (curr.pos - last.pos);
      // Crossing the travel direction with the normal gives the axis across the track, and the
      // edges sit half the width to each side, e.g. width 0.3 gives 0.15.
      Vector3 cross = Vector3.Cross(dir, normal).normalized;
      curr.posl = curr.pos + cross * width * 0.5f;
      curr.posr = curr.pos - cross * width * 0.5f;
      curr.tangent = new Vector4(cross.x, cross.y, cross.z, 1);
     
// re - calculate the previous section tangents because in an array, only the first pass is guaranteed to be connected backwards.
      if(last.lastIndex == -1) {
         last.tangent = curr.tangent;
         last.posl = last.pos + cross * width * 0.5f;
         last.posr = last.pos - cross * width * 0.5f;
      }
   }
// Increase skidmark index:
   numMarks++;
   updated = true;
   // The unwrapped index, to be passed back as lastIndex on the next call.
   return numMarks - 1;
}

// In late update, the entire mesh is rebuilt from stratch using the lastest data.
void LateUpdate() {
   if(!updated)
      return;
   updated = false;
   MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
   Mesh mesh = filter.mesh;
   mesh.Clear();
   int numActive = 0;
   int i;
   // The counting pass sizes the arrays exactly. A section makes a quad only if its predecessor's
   // index is above numMarks - maxMarks; for example, with numMarks 1100 the predecessor must be
   // above 76.
   for(i = 0; i < numMarks && i < maxMarks; i++)
     // count connected skidmark sections
     if( skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks) 
        numActive++;
   
   // Each quad has four vertices and two triangles (six indices).
   Vector3[] vertices = new Vector3[numActive*4];
   Vector3[] normals = new Vector3[numActive*4];
   Vector4[] tangents = new Vector4[numActive*4];
   Color[] colors = new Color[numActive*4];
   Vector2[] uvs = new Vector2[numActive*4];
   int[] triangles = new int[numActive*6];
   
   // Reused as the output quad cursor.
   numActive = 0;
   for(i = 0; i < numMarks && i < maxMarks; i++) {
      if( skidmarks[i].lastIndex == -1 || skidmarks[i].lastIndex <= numMarks - maxMarks)
         continue;
      markSection curr = skidmarks[i];
      markSection last = skidmarks[curr.lastIndex % maxMarks];

	// Add vertices:
      vertices[numActive * 4 + 0] = last.posl;
      vertices[numActive * 4 + 1] = last.posr;
      vertices[numActive * 4 + 2] = curr.posl;
      vertices[numActive * 4 + 3] = curr.posr;

	// Add normals:
      normals[numActive * 4 + 0] = last.normal;
      normals[numActive * 4 + 1] = last.normal;
      normals[numActive * 4 + 2] = curr.normal;
      normals[numActive * 4 + 3] = curr.normal;
     
	// Add tangents:
      tangents[numActive * 4 + 0] = last.tangent;
      tangents[numActive * 4 + 1] = last.tangent;
      tangents[numActive * 4 + 2] = curr.tangent;
      tangents[numActive * 4 + 3] = curr.tangent;
	 
	// Fade the quads in from transparent to last.intensity at the end of the list
	 
	 float fade = Mathf.InverseLerp(numMarks - maxMarks, numMarks - maxMarks/2, curr.lastIndex);

	// Add vertex colors:
      colors[numActive * 4 + 0] = new Color(0,0,0,last.intensity*fade);
      colors[numActive * 4 + 1] = new Color(0,0,0,last.intensity*fade);
      colors[numActive * 4 + 2] = new Color(0,0,0,curr.intensity*fade);
      colors[numActive * 4 + 3] = new Color(0,0,0,curr.intensity*fade);
		
	// Add uvs:
      uvs[numActive * 4 + 0] = new Vector2(0, 0);
      uvs[numActive * 4 + 1] = new Vector2(1, 0);
      uvs[numActive * 4 + 2] = new Vector2(0, 1);
      uvs[numActive * 4 + 3] = new Vector2(1, 1);

	// Add triangle indices:
      triangles[numActive * 6 + 0] = (numActive * 4) + 0;
      triangles[numActive * 6 + 2] = (numActive * 4) + 1;
      triangles[numActive * 6 + 1] = (numActive * 4) + 2;
      triangles[numActive * 6 + 3] = (numActive * 4) + 2;
      triangles[numActive * 6 + 5] = (numActive * 4) + 1;
      triangles[numActive * 6 + 4] = (numActive * 4) + 3;
      numActive++; // step up the current triangle count processed
   }
// Update all mesh properties
   mesh.vertices = vertices;
   mesh.normals = normals;
   mesh.tangents = tangents;
   mesh.triangles = triangles;
   mesh.colors = colors;
   mesh.uv = uvs;

}
}
