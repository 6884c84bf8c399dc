// Stand-in for the Unity engine's rendering: renderers, materials, meshes, particles, canvases, camera and screen keep
// their values (nothing is drawn); a renderer's bounds come from a size the host gives (Renderer.SetSize).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader here: the first call creates and keeps one under that name, and
        /// later calls return the same object. Unity's Shader.Find returns null for a name it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s))
            {
                shaders[name] = s = new Shader { name = name };
            }
            return s;
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string property)
        {
            Color c;
            return colors.TryGetValue(property, out c) ? c : Color.white;
        }

        public void SetColor(string property, Color value)
        {
            colors[property] = value;
        }

        public float GetFloat(string property)
        {
            float f;
            return floats.TryGetValue(property, out f) ? f : 0f;
        }

        public void SetFloat(string property, float value)
        {
            floats[property] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial;
        Vector3 boundsSize;
        [NonSerialized]
        bool ownMaterial;

        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, boundsSize); }
        }

        public void SetSize(Vector3 size)
        {
            boundsSize = size;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool useWorldSpace = true;

        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        bool autoDestruct;

        // The trail stops moving when its touch ends, so it is idle from then on: its object goes after time seconds.
        public bool autodestruct
        {
            get { return autoDestruct; }
            set
            {
                if (value && !autoDestruct && Engine.Live(gameObject))
                {
                    Destroy(gameObject, time);
                }
                autoDestruct = value;
            }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float emissionRate = 10f;

        /// <summary>
        /// Play and Stop do nothing in this stub, and no particles exist. In Unity they start and
        /// stop the system's emission.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 960f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// This stub ignores orthographic, orthographicSize and the screen-to-world scale. It maps
        /// one screen pixel to one world unit, centred on the camera's x and y, and keeps z as
        /// given. For example, with the camera at (0,0) on the 1080x1920 screen, pixel (540,960)
        /// maps to (0,0). Unity projects the point through the camera, so for an orthographic
        /// camera the scale depends on orthographicSize.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x - Screen.width / 2f + c.x, p.y - Screen.height / 2f + c.y, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1080x1920 and can be written here. In Unity they are
        /// read-only properties that report the actual display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }
}
