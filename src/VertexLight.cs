/*
 * Sets vertex colors to half alpha for vertices whose line to light1 hits a collider, and leaves
 * the rest at full alpha. The raycasts are spread over several frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class VertexLight : MonoBehaviour
{ // attach to a gameobject having a mesh component

   
    public Transform light1;

    private Mesh mesh;
    private Vector3[] vertices;
    private int verticecount;
    private Vector3[] normals;
    private Color[] colors;
  
    private  int n=0;
    private int maxdistance = 15;
    private int maxloop = 128;

    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        vertices = mesh.vertices;
        verticecount = vertices.Length;
        colors = new Color[vertices.Length];
    }

    void Update()
    {

        // Checks maxloop vertices per frame from cursor n, so a 1000-vertex mesh is fully
        // refreshed every 8 frames.
        for (int i = 0; i < maxloop; i++)
        {


            if (light1 && Physics.Linecast(transform.TransformPoint(vertices[n]), light1.position))
            { colors[n] = new Color(1, 1, 1, 0.5f); }
            else
            { colors[n] = new Color(1, 1, 1, 1); }

            // Wraps the cursor back to 0 after the last vertex.
            n = (int)Mathf.Repeat(n + 1, verticecount);
        }
        
        // Writes the whole array, including colors from earlier frames.
        mesh.colors = colors;// put colors in mesh
    }
}
