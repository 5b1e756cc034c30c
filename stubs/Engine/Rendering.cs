// Stand-in for Unity's assets and rendering/audio components (Texture, Texture2D, Sprite, AudioClip,
// Mesh, Camera, Renderer, SpriteRenderer, MeshRenderer, MeshFilter, TextMesh,
// LineRenderer, AudioSource, ParticleSystem): plain values, nothing drawn, nothing heard.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size from a PNG header; any other bytes keep the size.
        public bool LoadImage(byte[] data)
        {
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            // Returns true for any data, even bytes that are no image, unlike Unity, which returns
            // false when the data cannot be loaded.
            return true;
        }

    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }


    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
            triangles = new int[0];
        }

    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        private float aspectValue = -1f;

        // The enabled camera tagged "MainCamera" on an active object (the first made).
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Runtime.objects)
                {
                    if (go.tag == "MainCamera" && !go.destroyed && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if ((object)c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        public float aspect
        {
            get { return aspectValue > 0f ? aspectValue : (float)pixelWidth / pixelHeight; }
            set { aspectValue = value; }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // Half the view's height at distance z in front of the camera.
        private float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            Vector3 local = new Vector3((p.x / pixelWidth - 0.5f) * 2f * h * aspect, (p.y / pixelHeight - 0.5f) * 2f * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f)
            {
                return new Vector3(pixelWidth / 2f, pixelHeight / 2f, local.z);
            }
            return new Vector3((local.x / (2f * h * aspect) + 0.5f) * pixelWidth, (local.y / (2f * h) + 0.5f) * pixelHeight, local.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 s = WorldToScreenPoint(w);
            return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
            }
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)) - transform.position);
        }
    }

    public class Renderer : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Bounds bounds
        {
            // Bounds come from the position and lossy scale alone, unlike Unity, which measures
            // the sprite or mesh that is drawn.
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        private Mesh meshValue;

        public Mesh mesh
        {
            get
            {
                if ((object)meshValue == null)
                {
                    meshValue = new Mesh();
                }
                return meshValue;
            }
            set { meshValue = value; }
        }

    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[2];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        [System.Obsolete("Use startWidth, endWidth or widthCurve instead.")]
        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            points[index] = position;
        }

    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private double playStart;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        // A clip plays for its length (or until Stop when it loops).
        public bool isPlaying
        {
            get { return playing && (object)clip != null && (loop || Time.unscaledTimeD - playStart < clip.length); }
        }

        // The playback position in seconds; 0 when not playing.
        public float time
        {
            get { return isPlaying ? (float)((Time.unscaledTimeD - playStart) % clip.length) : 0f; }
        }

        public void Play()
        {
            playing = (object)clip != null;
            playStart = Time.unscaledTimeD;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            // Pause acts as Stop here, so time then reads 0, unlike Unity, which keeps the paused
            // position.
            playing = false;
        }

        internal override void EngineEnable(bool on)
        {
            if (on && playOnAwake && (object)clip != null)
            {
                Play();
            }
            else if (!on)
            {
                playing = false;
            }
        }
    }

    public sealed class ParticleSystem : Component
    {
        private bool playing;
        private bool emitting = true;
        private double playStart;

        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float duration { get; set; } = 1f;
        public float startLifetime { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get { return system.emitting; }
                set { system.emitting = value; }
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        [System.Obsolete("enableEmission property is deprecated. Use emission.enabled instead.")]
        public bool enableEmission
        {
            get { return emitting; }
            set { emitting = value; }
        }

        public bool isPlaying
        {
            get { return playing && (loop || Time.timeD - playStart < duration); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            playing = true;
            playStart = Time.timeD;
            if (withChildren)
            {
                foreach (ParticleSystem ps in ChildSystems())
                {
                    ps.Play(false);
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            if (playing && loop)
            {
                playStart = Time.timeD - duration;
                // Stopping a looping system clears loop for good, so a later Play runs only once.
                // In Unity, Stop leaves the loop setting as it was.
                loop = false;
            }
            playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem ps in ChildSystems())
                {
                    ps.Stop(false);
                }
            }
        }

        public void Pause()
        {
            playing = false;
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        // Alive while playing, and for startLifetime after emission ends.
        public bool IsAlive(bool withChildren)
        {
            bool alive = (playing && loop) || Time.timeD - playStart < duration + startLifetime;
            if (!alive && withChildren)
            {
                foreach (ParticleSystem ps in ChildSystems())
                {
                    if (ps.IsAlive(false))
                    {
                        return true;
                    }
                }
            }
            return alive;
        }

        private ParticleSystem[] ChildSystems()
        {
            return System.Array.FindAll(gameObject.GetComponentsInChildren<ParticleSystem>(true), p => !ReferenceEquals(p, this));
        }

        internal override void EngineAwake()
        {
            playStart = double.MinValue;
            if (playOnAwake)
            {
                Play(false);
            }
        }
    }
}
