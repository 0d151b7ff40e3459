// Stand-in for the Unity engine's camera, meshes, materials, curves, animations and particles.
// Nothing is drawn: each keeps the state that the screen dump shows.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A perspective camera looking along its transform's forward (Z) axis; fieldOfView is vertical.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        /// <summary>
        /// Any live camera qualifies in this stub, whatever its tag: the first one found among the
        /// scene objects is returned, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Engine.SceneObjects.SelectMany(go => go.components.OfType<Camera>()).FirstOrDefault(c => c.IsLive);

        private float Aspect => (float)Screen.width / Screen.height;
        private float TanHalfFov => (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(0.5f + local.x / (local.z * TanHalfFov * Aspect) / 2, 0.5f + local.y / (local.z * TanHalfFov) / 2, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 v = ScreenToViewportPoint(p);
            return new Ray(transform.position, transform.TransformDirection(new Vector3((2 * v.x - 1) * TanHalfFov * Aspect, (2 * v.y - 1) * TanHalfFov, 1)));
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Mesh : Object
    {
        private List<Vector3> vertices = new List<Vector3>();

        public void GetVertices(List<Vector3> list)
        {
            list.Clear();
            list.AddRange(vertices);
        }

        public void SetVertices(List<Vector3> list) => vertices = new List<Vector3>(list);

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which recomputes the mesh's normals from its
        /// triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        private Mesh instance;

        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// The filter's own copy of the shared mesh, made on first use.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (instance == null)
                {
                    var list = new List<Vector3>();
                    sharedMesh.GetVertices(list);
                    // The copy keeps the shared mesh's name in this stub, unlike Unity, which adds
                    // " Instance" to it.
                    instance = new Mesh { name = sharedMesh.name };
                    instance.SetVertices(list);
                    sharedMesh = instance;
                }
                return instance;
            }
        }

        /// <summary>
        /// The height in world units and each ring's half-width, bottom to top.
        /// </summary>
        internal override string Describe()
        {
            var list = new List<Vector3>();
            sharedMesh.GetVertices(list);
            var rings = list.GroupBy(v => (float)Math.Round(v.y, 3)).OrderBy(g => g.Key).ToList();
            float height = transform.TransformPoint(new Vector3(0, rings.Last().Key)).y - transform.TransformPoint(new Vector3(0, rings[0].Key)).y;
            return $"mesh height {height:0.##} rings " + string.Join(" ", rings.Select(g => g.Max(v => (float)Math.Sqrt(v.x * v.x + v.z * v.z)).ToString("0.##")));
        }
    }

    public class MeshRenderer : Component
    {
        private bool ownCopy;

        public Material sharedMaterial { get; set; }

        /// <summary>
        /// The renderer's own copy of its material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownCopy)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownCopy = true;
                }
                return sharedMaterial;
            }
        }

        internal override string Describe() => sharedMaterial.Describe();
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();

        public Material(string name) => this.name = name;

        public Material(Material source) : this(source.name + " (Instance)")
        {
            colors = new Dictionary<string, Color>(source.colors);
            textureScales = new Dictionary<string, Vector2>(source.textureScales);
        }

        public void SetColor(string property, Color color) => colors[property] = color;
        public void SetTextureScale(string property, Vector2 scale) => textureScales[property] = scale;
        public Vector2 GetTextureScale(string property) => textureScales.TryGetValue(property, out Vector2 s) ? s : new Vector2(1, 1);

        internal string Describe()
        {
            return $"material {name}" + string.Concat(colors.Select(p => $" {p.Key} {p.Value}")) + string.Concat(textureScales.Select(p => $" {p.Key} scale {p.Value}"));
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent = 0, float outTangent = 0)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys.OrderBy(k => k.time).ToArray();

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        /// <summary>
        /// Hermite interpolation between the keys, held at the first and last key outside them.
        /// </summary>
        public float Evaluate(float time)
        {
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time <= b.time)
                {
                    float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                    return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>
    /// Records the clip last played.
    /// </summary>
    public class Animation : Behaviour
    {
        private string playing;

        /// <summary>
        /// Always succeeds in this stub, even for a clip that does not exist, unlike Unity, which
        /// returns false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        internal override string Describe() => playing == null ? null : $"animation {playing}";
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true for good in this stub, unlike Unity, where a non-looping system
        /// stops playing once it has finished.
        /// </summary>
        public void Play() => isPlaying = true;

        internal override string Describe() => isPlaying ? "particles playing" : null;
    }
}
