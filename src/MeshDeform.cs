/*
 * Deforms a mesh built from horizontal vertex rings. Height changes scale the transform's y, and
 * width changes scale chosen rings' vertices around the local y axis. On the first game start it
 * copies the vertices, groups them into Loop objects by height within maxDifference and sorts the
 * loops bottom to top. Later starts restore the original vertices and scale. Every Loop writes
 * into one shared vertex list, which UpdateMesh pushes back to the mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshDeform : MonoBehaviour
{
    #region Fileds&Props
    [Header("References")]
    [SerializeField]
    private MeshFilter meshFilter;
    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private AnimationCurve speedCurve;

    [Header("Settings")]
    [SerializeField]
    private int loopsCount = 8;
    [SerializeField]
    private int res = 16;
    [SerializeField]
    private float maxDifference = 0.05f;
    [SerializeField]
    private float bottom = -0.5f;

    [Header("Deform")]
    [SerializeField]
    private float deformRange = 0.25f;
    [SerializeField]
    private Vector2 yTreshold = new Vector2(0.3f, 2f);
    [SerializeField]
    private Vector2 xTreshold = new Vector2(0.1f, 2f);
    [SerializeField]
    private float scale = 1.25f;

    /// <summary>
    /// Working copy that every Loop holds and edits; originalVertices keeps the starting shape for
    /// resets.
    /// </summary>
    private List<Vector3> vertices = new List<Vector3>();
    private List<Vector3> originalVertices = new List<Vector3>();

    [Header("Debug")]
    [SerializeField]
    private float y;
    [SerializeField]
    private Transform marker;

    /// <summary>
    /// Sorted by ascending Y after Initialize; slots beyond the number of distinct heights stay
    /// null.
    /// </summary>
    public Loop[] Loops { get; private set; }

    private Mesh mesh;
    private Vector3 startScale;
    private bool isInitialized;

    public float DeformRange => deformRange;
    #endregion

    void Awake()
    {
        GameManager.Instance.EventOnStartGame += OnStartGame;
    }

    private void OnStartGame()
    {
        if (!isInitialized)
        {
            Initialize();
        } else
        {
            ResetMesh();
        }
    }

    private void Initialize()
    {
        startScale = transform.localScale;
        mesh = meshFilter.mesh;
        mesh.GetVertices(vertices);
        mesh.GetVertices(originalVertices);

        #region Calc Loops
        Loops = new Loop[loopsCount];
        int n = 0;
        for (int i = 0; i < vertices.Count; i++)
        {
            bool isFound = false;
            // Loops are filled in order, so the search stops at the first empty slot.
            for (int j = 0; j < Loops.Length && Loops[j] != null; j++)
            {
                // A vertex within maxDifference of an existing loop's height belongs to it; with
                // 0.05, heights 0.50 and 0.53 share a ring.
                if (Mathf.Abs(Loops[j].Y - vertices[i].y) < maxDifference)
                {
                    isFound = true;
                    break;
                }
            }

            if (isFound)
            {
                continue;
            }

            Loops[n] = new Loop(vertices[i].y, vertices, transform);
            n++;
        }
        // Exchange sort that orders the loops by ascending Y.
        for (int i = 0; i < n; i++)
        {
            for (int j = i + 1; j < n; j++)
            {
                if (Loops[i].Y > Loops[j].Y)
                {
                    Loop tempLoop = Loops[i];
                    Loops[i] = Loops[j];
                    Loops[j] = tempLoop;
                }
            }
        }
        // Second pass that records the indices of the vertices in each ring.
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < vertices.Count; j++)
            {
                if (Mathf.Abs(vertices[j].y - Loops[i].Y) < maxDifference)
                {
                    Loops[i].Add(j);
                }
            }
        }
        #endregion

        isInitialized = true;
    }

    public void ChangeHeight(float delta, float y = 0)
    {
        Vector3 scale = transform.localScale;
        // Clamped to yTreshold: a y scale of 1.9 plus 0.3 stays at 2 with the defaults.
        transform.localScale = new Vector3(scale.x, Mathf.Clamp(scale.y + delta, yTreshold.x, yTreshold.y), scale.z);

        EventOnHeightChanged?.Invoke(transform.localScale.y / startScale.y);
    }

    public void ScaleWidth(float delta, float y)
    {
        ScaleWidth(delta, y, deformRange);
    }

    public void ScaleWidth(float delta, float y, float range)
    {
        Vector3 pos = transform.position;
        // Converts the world height to local and shifts it down by half the range, so [y, y +
        // range] is a window centred on the touch; a touch at local 1.0 with range 0.25 gives
        // 0.875 to 1.125.
        y = transform.InverseTransformPoint(new Vector3(pos.x, y, pos.z)).y - range / 2;
        
        Vector2Int borders = new Vector2Int(0, loopsCount - 1);
        // borders.x becomes the first loop at or above the window bottom, and borders.y the last
        // at or below the top, plus one to make it exclusive.
        for (; borders.x < loopsCount; borders.x++)
        {
            if (Loops[borders.x].Y >= y)
            {
                break;
            }
        }
        for (; borders.y > -1; borders.y--)
        {
            if (Loops[borders.y].Y <= y + range)
            {
                break;
            }
        }
        borders.y++;

        for (int i = borders.x; i < borders.y; i++)
        {
            // p is 0 at the window bottom and 1 at its centre, and is folded by 2 - p back to 0 at
            // the top. With the window above, a loop at 1.0625 gives p = 1.5, then 0.5, before the
            // curve maps it to a weight.
            float p = Helper.InverseLerpUnclamped(y, y + range / 2, Loops[i].Y);
            if (p > 1)
            {
                p = 2 - p;
            }

            p = curve.Evaluate(p);
            // The new half width is clamped to xTreshold.
            Loops[i].HalfWidth = Mathf.Clamp(Loops[i].HalfWidth + p * delta, xTreshold.x, xTreshold.y);
        }

        UpdateMesh();
    }

    private void UpdateMesh()
    {
        mesh.SetVertices(vertices);
        // Normals are rebuilt because the vertex positions changed.
        mesh.RecalculateNormals();
    }

    #region Reset
    /// <summary>
    /// Restores scale and loop fields, then refills the same list object the loops hold from the
    /// restored mesh, so their vertex edits stay in sync.
    /// </summary>
    private void ResetMesh()
    {
        transform.localScale = startScale;

        foreach (Loop loop in Loops)
        {
            loop.Reset();
        }

        mesh.SetVertices(originalVertices);
        mesh.GetVertices(vertices);
        mesh.RecalculateNormals();
    }
    #endregion

    /// <summary>
    /// One ring of vertices at a single height. It keeps indices into the owner's shared vertex
    /// list and rewrites those vertices whenever HalfWidth or Y is set.
    /// </summary>
    [System.Serializable]
    public class Loop
    {
        private List<Vector3> vertices;
        private List<int> loopVertices;

        /// <summary>
        /// Nominal value, not the measured radius. Setters scale vertices by the ratio of new to
        /// old, so going from 0.5 to 0.6 multiplies x and z by 1.2.
        /// </summary>
        private float halfWidth = 0.5f;

        private Transform transform;
        private float y;
        private Vector2 startSize;

        public int this[int i]
        {
            get { return loopVertices[i]; }
        }

        public float HalfWidth
        {
            get
            {
                return halfWidth;
            }
            set
            {
                float delta = value / halfWidth;

                halfWidth = value;

                foreach (int i in loopVertices)
                {
                    Vector3 v = vertices[i];
                    v.x *= delta;
                    v.z *= delta;
                    vertices[i] = v;
                }
            }
        }

        public float Y
        {
            get
            {
                return y;
            }
            set
            {
                float delta = value / y;
                y = value;

                foreach (int i in loopVertices)
                {
                    Vector3 v = vertices[i];
                    v.y *= delta;
                    vertices[i] = v;
                }
            }
        }

        /// <summary>
        /// Point on the ring toward the camera's right. It takes the camera's right direction,
        /// flattened to horizontal and given length halfWidth, scales x by the transform's x scale
        /// and y by its y scale, and offsets the result from the transform's position.
        /// </summary>
        public Vector3 RightEdge
        {
            get
            {
                Vector3 v = Camera.main.transform.TransformDirection(new Vector3(halfWidth, 0));
                v.y = 0;
                v = v.normalized * halfWidth;
                Vector3 s = transform.localScale;
                v.y = y * s.y;
                v.x *= s.x;

                return this.transform.position + v;
            }
        }

        public Loop(float y, List<Vector3> vertices, Transform transform)
        {
            this.vertices = vertices;
            this.transform = transform;
            this.y = y;
            // Keeps the initial half width and height for Reset.
            startSize = new Vector2(halfWidth, y);
            loopVertices = new List<int>();
        }

        public void Add(int i)
        {
            loopVertices.Add(i);
        }

        /// <summary>
        /// Resets only the fields; ResetMesh restores the vertices themselves.
        /// </summary>
        public void Reset()
        {
            halfWidth = startSize.x;
            y = startSize.y;
        }
    }

    /// <summary>
    /// Passes the current y scale divided by the starting y scale.
    /// </summary>
    public event System.Action<float> EventOnHeightChanged;
}
