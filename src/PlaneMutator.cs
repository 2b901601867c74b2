using UnityEngine;

public class PlaneMutator : MonoBehaviour
{
    public bool recalcTangents = true;
    public bool useBevel = true;
    public float bevelYMin = -0.5f;
    public float bevelYMax = 0f;

    /// <summary>
    /// Moves vertices on the ±0.5 edges of a unit plane down to a random height and scatters their
    /// x and z by up to 1%, then rebuilds the normals and tangents.
    /// </summary>
    void Start()
    {
        // Get the mesh
        Mesh m = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
        
        // Mutate the edges of planes into a bevel
        Vector3[] vertices = m.vertices;
        Vector3[] vertexChanges = new Vector3[vertices.Length];
        Vector3 smallestPos = Vector3.zero;

        // Find the smallest position
        for (int i = 0; i < vertexChanges.Length; i++)
        {
            // This scans vertexChanges while every entry is still zero, so smallestPos ends up at
            // zero. Nothing else reads it.
            if (vertexChanges[i].x <= smallestPos.x && vertexChanges[i].z <= smallestPos.z)
            {
                smallestPos = vertexChanges[i];
            }
        }

        // Vary the positions on the edges
        for (int i = 0; i < vertexChanges.Length; i++)
        {
            Vector3 pos = vertices[i];

            // Mathf.Approximately picks out edge vertices of the default 1x1 plane, where x or z
            // is ±0.5.
            if (useBevel && (Mathf.Approximately(0.5f, Mathf.Abs(pos.x)) || Mathf.Approximately(0.5f, Mathf.Abs(pos.z))))
            {
                // Set for middle of planes
                pos.y = Random.Range(bevelYMin, bevelYMax);

                // Offset slightly on edges
                    pos.x = pos.x * Random.Range(0.99f, 1.01f);
                    pos.z = pos.z * Random.Range(0.99f, 1.01f);
            }

            vertexChanges[i] = pos;
        }

        // Get some other stuff, tangents, in case we should preserve them
        Vector4[] tangents = null;
        if (recalcTangents)
        {
            // Tangents are read before the vertices change so that each tangent's handedness in w
            // can be kept.
            tangents = m.tangents;
        }
        
        // Reset the mesh parameters
        m.vertices = vertexChanges;
        m.RecalculateNormals();

        // Rotate tangents to mimic changes made to normals
        if (recalcTangents)
        {
            Vector3[] normals = m.normals;
            Vector4[] newTangents = new Vector4[vertices.Length];

            for (int ndx = 0; ndx < newTangents.Length; ndx++)
            {
                Vector3 n = normals[ndx];            
                float hand = tangents[ndx].w;
                                
                // Each new tangent is -X made orthogonal to the recalculated normal, so it follows
                // the tilted surface.
                Vector3 t = new Vector3(-1, 0, 0);
                Vector3.OrthoNormalize(ref n, ref t);

                Vector4 newTangent = t;
                newTangent.w = hand;

                newTangents[ndx] = newTangent;
            }
            
            m.tangents = newTangents;
        }

        // Optimize runs last, after vertices, normals and tangents are set, because it may reorder
        // them.
        m.Optimize();
    }
}
