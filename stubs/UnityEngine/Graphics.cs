// Stand-in for Unity's assets and built-in components (not Unity, no renderer or physics engine):
// textures kept as RGBA32 pixels, sprites, shaders, materials, renderers, a rigidbody that only
// spins, particle collision planes and canvas groups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture2D : Object
    {
        readonly Color32[] _pixels;
        bool _readable = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            mipmapCount = mipChain ? (int)Math.Log2(Math.Max(width, height)) + 1 : 1;
            _pixels = new Color32[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        public Color32[] GetPixels32() { return (Color32[])Readable().Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != _pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels32: size of data to be filled was larger than the size of the texture");
            colors.CopyTo(Readable(), 0);
        }

        public void Apply() { }

        /// <summary>
        /// With makeNoLongerReadable the pixels can no longer be read or written from scripts.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { _readable = !makeNoLongerReadable; }

        /// <summary>
        /// Unity's raw data holds every mip level, so its length can exceed width × height × 4.
        /// Here it is only the top level, and LoadRawTextureData likewise needs only that much.
        /// </summary>
        public byte[] GetRawTextureData() { return ToBytes(Readable()); }

        public void LoadRawTextureData(byte[] data)
        {
            if (data.Length < _pixels.Length * 4)
                throw new InvalidOperationException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < _pixels.Length; i++)
                _pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
        }

        Color32[] Readable()
        {
            if (!_readable)
                throw new InvalidOperationException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
            return _pixels;
        }

        internal static byte[] ToBytes(Color32[] pixels)
        {
            var bytes = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                bytes[i * 4] = pixels[i].r;
                bytes[i * 4 + 1] = pixels[i].g;
                bytes[i * 4 + 2] = pixels[i].b;
                bytes[i * 4 + 3] = pixels[i].a;
            }
            return bytes;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored, and the sprite keeps only its texture and name.
            // Unity uses them for the sprite's area and origin.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Shader : Object
    {
        static readonly string[] BuiltIn = { "Standard", "Unlit/Color", "Unlit/Texture", "Sprites/Default", "UI/Default" };
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// Only Unity's built-in shaders are found; any other name gives null.
        /// </summary>
        public static Shader Find(string name)
        {
            return Array.IndexOf(BuiltIn, name) >= 0 ? new Shader { name = name } : null;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
                ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        /// <summary>
        /// The shader is ignored. GetFloat of a property that was never set gives 0 here, not the
        /// shader's default value as in Unity.
        /// </summary>
        public Material(Shader shader) { }

        public void SetFloat(int nameID, float value) { _floats[nameID] = value; }

        public float GetFloat(string name) { return _floats.TryGetValue(Shader.PropertyToID(name), out float value) ? value : 0f; }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public enum ForceMode { Acceleration = 5 }

    /// <summary>
    /// No physics engine: torque only changes the angular velocity.
    /// </summary>
    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;

        /// <summary>
        /// Acceleration adds torque × deltaTime in the body's own axes, capped at maxAngularVelocity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // Unity applies the torque at its next physics step using fixedDeltaTime. Here it
            // changes the velocity at once, scaled by the frame's deltaTime.
            angularVelocity += transform.rotation * torque * Time.deltaTime;
            float speed = angularVelocity.magnitude;
            if (speed > maxAngularVelocity)
                angularVelocity = angularVelocity * (maxAngularVelocity / speed);
        }
    }

    public class ParticleSystem : Component
    {
        readonly Transform[] _planes = new Transform[6];

        public CollisionModule collision { get { return new CollisionModule(this); } }

        public struct CollisionModule
        {
            readonly ParticleSystem _system;

            internal CollisionModule(ParticleSystem system) { _system = system; }

            public void SetPlane(int index, Transform transform) { _system._planes[index] = transform; }

            public Transform GetPlane(int index) { return _system._planes[index]; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
