/*
 * Builds a flat frame mesh around the rectangle spanned by two corner points and renders it after
 * the default scene queues. CreateOutline drives it: fromTwoFour turns the two points into four
 * offset corners, CreateVerts grows each corner into an inner, an outer and two smoothing
 * vertices, CreateTrianglesWorse stitches them into sixteen triangles, and CreateUVWorse maps each
 * vertex. GetMesh swaps in a new MeshFilter on every call, so each outline starts from an empty
 * mesh.
 */
using UnityEngine;

public class DrawOutline : MonoBehaviour {

    /// <summary>
    /// Multiplies the outward offset of the outer vertices and, together with smooter, of the
    /// smoothing vertices.
    /// </summary>
    public float scaleOut;
    public float scaleIn;
    /// <summary>
    /// Extra factor on top of scaleOut for the two smoothing vertices beside each corner.
    /// </summary>
    public float smooter;

    private bool created;
    private Mesh outlineMesh;

	// Use this for initialization
	void Start () {
        created = false;

        // Needs a Renderer on this object, or reading material throws; queue 4000 makes it draw
        // after lower-queued objects.
        this.GetComponent<Renderer>().material.renderQueue = 4000; //set to last
    }
	
	// Update is called once per frame
	void Update () {        
	}   

    /// <summary>
    /// Corners come out in loop order min, (min.x,max.y,max.z), max, (max.x,min.y,min.z), so x and
    /// y/z never change together along an edge. Example: min (0,0,0), max (2,1,1) gives
    /// (0,0.05,-0.04), (0,1.05,0.96), (2,1.05,0.96), (2,0.05,-0.04).
    /// </summary>
    public Vector3[] fromTwoFour(Vector3 max, Vector3 min)
    {
        Vector3[] result = new Vector3[4];
        Vector3 diff = new Vector3(0, 0.05f, -0.04f);

        result[0] = min + diff;
        result[1] = new Vector3(min.x, max.y, max.z) + diff;
        result[2] = max + diff;
        result[3] = new Vector3(max.x, min.y, min.z) + diff;
        return result;
    }

    public void CreateOutline(Vector3 max, Vector3 min)
    {
        Mesh temp = GetMesh();
        temp.Clear();

        temp.vertices = CreateVerts(fromTwoFour(max, min));
        // vertexCount is 16 here, which is exactly what CreateTrianglesWorse can fill.
        temp.SetTriangles(CreateTrianglesWorse(temp.vertexCount), 0); //also in element amount but cooler            

        temp.uv = CreateUVWorse();

        // Bounds must follow the new vertices, or culling keeps using the old extents.
        temp.RecalculateBounds();
        temp.RecalculateNormals();
    }

    Mesh GetMesh()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        // Removal takes effect at once, so the AddComponent below can attach a fresh filter in the
        // same call.
        if (mf != null) { DestroyImmediate(mf); }
        mf = gameObject.AddComponent<MeshFilter>();

        // A freshly added filter holds no mesh, so this branch always creates one.
        Mesh mesh = mf.sharedMesh;
            if (mesh == null)
            {
                if (outlineMesh != null) { DestroyImmediate(outlineMesh); }
                mf.mesh = new Mesh();
                mesh = mf.sharedMesh;
                outlineMesh = mesh;
            }
        return mesh;
    }

    /// <summary>
    /// First half of the entries run u from 0 upward at v=0, the second half repeat those u values
    /// at v=1; for count 8, u is 0, 0.25, 0.5, 0.75. An odd count leaves the last entry at zero.
    /// </summary>
    Vector2[] CreateUV(int count)
    {
        Vector2[] uv = new Vector2[count];
        for(int i = 0; i < count / 2; i++)
        {
            uv[i] = new Vector2(i / (count * 0.5f), 0);
            uv[i + count / 2] = new Vector2(i / (count * 0.5f), 1);
        }
        return uv;
    }

    Vector2[] CreateUVWorse()
    {
        // Index i matches vertex i from CreateVerts: inner vertices at u=0, outer and smoothing
        // ones at u=1.
        Vector2[] uv = new Vector2[16];

        //0 1 2 - 4 5 6
        uv[0] = new Vector2(0, 1);
        uv[1] = new Vector2(0, 0.25f);
        uv[2] = new Vector2(0, 0.5f);
        uv[3] = new Vector2(0, 0.75f);

        uv[4] = new Vector2(1, 0);
        uv[5] = new Vector2(1, 0.25f);
        uv[6] = new Vector2(1, 0.5f);
        uv[7] = new Vector2(1, 0.75f);

        //0 8 15
        uv[8] = new Vector2(1, 0.025f);
        uv[9] = new Vector2(1, 0.225f);
        uv[10] = new Vector2(1, 0.275f);

        uv[11] = new Vector2(1, 0.475f);
        uv[12] = new Vector2(1, 0.525f);

        uv[13] = new Vector2(1, 0.725f);
        uv[14] = new Vector2(1, 0.775f);
        uv[15] = new Vector2(1, 0.975f);

        return uv;
    }

    Vector3[] CreateVerts(Vector3[] inputVert)
    {
        // Layout: 0-3 inner, 4-7 outer, then smoothing pairs 8/15, 9/10, 11/12, 13/14 for corners
        // 0 to 3.
        Vector3[] outputVerts = new Vector3[inputVert.Length * 4];

        // The offset takes the direction of edge 0→1 but its squared length as size, then x
        // becomes the y/z length. Example: edge (0,1,1) gives (0,1.414,1.414), then x=2, then
        // negation gives (-2,-1.414,-1.414).
        Vector3 relativeMovement = inputVert[1] - inputVert[0];
        float testLength = relativeMovement.sqrMagnitude;
        relativeMovement.Normalize();
        relativeMovement *= testLength;
        relativeMovement.x = Mathf.Sqrt(relativeMovement.y * relativeMovement.y + relativeMovement.z * relativeMovement.z);                        
        relativeMovement *= -1;

        outputVerts[0] = inputVert[0] - relativeMovement * scaleIn;
        outputVerts[4] = inputVert[0] + relativeMovement * scaleOut;
        outputVerts[8] = inputVert[0];


        // One smoothing vertex moves only along x, its partner only along y/z, placing them on the
        // two edges that meet at the corner.
        outputVerts[8].x += relativeMovement.x * scaleOut * smooter;

        outputVerts[15] = inputVert[0];
        outputVerts[15].y += relativeMovement.y * scaleOut * smooter;

        outputVerts[15].z += relativeMovement.z * scaleOut * smooter;

        // Corner 1 lies on the high y/z side, so the y/z offset is mirrored.
        relativeMovement.y *= -1;
        relativeMovement.z *= -1;

        outputVerts[1] = inputVert[1] - relativeMovement * scaleIn;
        outputVerts[5] = inputVert[1] + relativeMovement * scaleOut;
        outputVerts[9] = inputVert[1];
        outputVerts[9].x += relativeMovement.x * scaleOut * smooter;

        outputVerts[10] = inputVert[1];
        outputVerts[10].y += relativeMovement.y * scaleOut * smooter;

        outputVerts[10].z += relativeMovement.z * scaleOut * smooter;
        // Corner 2 lies on the high x side as well, so x is mirrored too.
        relativeMovement.x *= -1;
        

        outputVerts[2] = inputVert[2] - relativeMovement * scaleIn;
        outputVerts[6] = inputVert[2] + relativeMovement * scaleOut;

        outputVerts[11] = inputVert[2];
        outputVerts[11].y += relativeMovement.y * scaleOut * smooter;

        outputVerts[11].z += relativeMovement.z * scaleOut * smooter;

        outputVerts[12] = inputVert[2];
        outputVerts[12].x += relativeMovement.x * scaleOut * smooter;


        relativeMovement.y *= -1;
        relativeMovement.z *= -1;

        outputVerts[3] = inputVert[3] - relativeMovement * scaleIn;
        outputVerts[7] = inputVert[3] + relativeMovement * scaleOut;

        outputVerts[13] = inputVert[3];
        outputVerts[13].x += relativeMovement.x * scaleOut * smooter;

        outputVerts[14] = inputVert[3];
        outputVerts[14].y += relativeMovement.y * scaleOut * smooter;

        outputVerts[14].z += relativeMovement.z * scaleOut * smooter;


        return outputVerts;
    }

    int[] CreateTrianglesWorse(int count)
    {
        // Index triples are written as Vector3 and cast back; count must be at least 16 or the
        // fixed assignments throw, and extra slots stay (0,0,0).
        Vector3[] temp = new Vector3[count];
        int[] verts = new int[count * 3];

        //first row
        temp[1] = new Vector3(0, 8, 9);
        temp[0] = new Vector3(9, 1, 0);
        temp[2] = new Vector3(1, 9, 5);
        temp[3] = new Vector3(1, 5, 10);
        temp[4] = new Vector3(1, 10, 11);
        temp[5] = new Vector3(1, 11, 2);
        temp[6] = new Vector3(2, 11, 6);
        temp[7] = new Vector3(2, 6, 12);
        temp[8] = new Vector3(2, 12, 13);
        temp[9] = new Vector3(2, 13, 3);
        temp[10] = new Vector3(3, 13, 7);
        temp[11] = new Vector3(3, 7, 14);
        temp[12] = new Vector3(3, 14, 15);
        temp[13] = new Vector3(0, 3, 15);
        temp[14] = new Vector3(0, 15, 4);
        temp[15] = new Vector3(0, 4, 8);

        for (int i = 0; i < count * 3; i += 3)
        {
            verts[i] = (int)temp[i / 3].x;
            verts[i + 1] = (int)temp[i / 3].y;
            verts[i + 2] = (int)temp[i / 3].z;
        }


        return verts;
    }

    int[] CreateTriangles(int count)
    {
        // count below 8 throws; entries past the 24 set here stay zero.
        int[] result = new int[3 * count];
        result[0] = 0;
        result[1] = 4;
        result[2] = 5;
        result[3] = 0;
        result[4] = 5;
        result[5] = 1;
        result[6] = 1;
        result[7] = 5;
        result[8] = 2;
        result[9] = 2;
        result[10] = 5;
        result[11] = 6;
        result[12] = 2;
        result[13] = 6;
        result[14] = 7;
        result[15] = 2;
        result[16] = 7;
        result[17] = 3;
        result[18] = 0;
        result[19] = 3;
        result[20] = 7;
        result[21] = 0;
        result[22] = 7;
        result[23] = 4;
        return result;
    }

    private void AddRendererIfNeeded()
    {
        // Start reads the Renderer, so one has to be present before it runs.
        if (GetComponent<Renderer>() == null)
        {
            gameObject.AddComponent<MeshRenderer>();
        }
    }
}
