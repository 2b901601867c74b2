// Stand-in for the Unity engine: meshes, materials, cameras, colliders, audio, the web request and
// the attributes and enums the game's scripts use. Nothing is drawn or heard: each play is logged.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver, DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored, so AddComponent in this stub never adds it, whereas Unity
        /// adds the required component whenever the attributed one is added.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];
        private Vector3[] meshNormals = new Vector3[0];
        private Vector4[] meshTangents = new Vector4[0];
        private int[] meshTriangles = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
            set { meshNormals = (Vector3[])value.Clone(); }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])meshTangents.Clone(); }
            set { meshTangents = (Vector4[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])meshTriangles.Clone(); }
            set { meshTriangles = (int[])value.Clone(); }
        }

        /// <summary>
        /// Each vertex normal is the normalised sum of the face normals of its triangles.
        /// </summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[meshVertices.Length];
            for (int i = 0; i + 2 < meshTriangles.Length; i += 3)
            {
                int a = meshTriangles[i], b = meshTriangles[i + 1], c = meshTriangles[i + 2];
                Vector3 face = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            meshNormals = n;
        }

        /// <summary>
        /// Unity reorders the mesh for the graphics card; here there is nothing to gain.
        /// </summary>
        public void Optimize()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Collider : Component
    {
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Whether fog was on when this camera last rendered.
        /// </summary>
        public bool fogAtLastRender;

        /// <summary>
        /// The enabled camera on the object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>
    /// A clip plays for its length (a looped one until stopped), timed in game time; each play is
    /// logged.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        private float playingUntil = -1f;

        public bool isPlaying
        {
            get { return Time.time < playingUntil; }
        }

        public void Play()
        {
            // Pitch is left out of the timing: Unity plays a clip at pitch 2 in half its length,
            // but here isPlaying stays true for the full clip.length.
            playingUntil = loop ? float.MaxValue : Time.time + clip.length;
            Debug.Log("[audio] play " + clip.name + " volume " + volume.ToString("0.00") + (loop ? " looped" : ""));
        }

        public void PlayOneShot(AudioClip shot, float volumeScale)
        {
            playingUntil = Math.Max(playingUntil, Time.time + shot.length);
            Debug.Log("[audio] one-shot " + shot.name + " volume " + (volume * volumeScale).ToString("0.00"));
        }

        public void Stop()
        {
            playingUntil = -1f;
            Debug.Log("[audio] stop " + clip.name);
        }
    }

    /// <summary>
    /// A real HTTP GET, which honours the http_proxy setting.
    /// </summary>
    public class WWW
    {
        private readonly Task<string> request;
        private string failure;

        public WWW(string url)
        {
            request = Fetch(url);
        }

        private async Task<string> Fetch(string url)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    HttpResponseMessage response = await client.GetAsync(url);
                    string body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    return body;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
                return "";
            }
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public string data
        {
            get { return isDone ? request.Result : ""; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }
    }
}
