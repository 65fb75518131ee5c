// Engine stand-in (UnityEngine): built-in components that keep their values: Camera (plain projection math), renderers, Canvas, CanvasGroup, AudioSource, Collider.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float aspect
        {
            // Read-only here and taken from the screen size, with 1 when the height is 0. Unity's
            // aspect can also be set.
            get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
        }

        /// The first enabled active camera tagged MainCamera, else the first enabled active camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.enabled)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    // The fallback to an untagged camera differs from Unity, which returns null
                    // when no enabled camera is tagged MainCamera.
                    if ((object)first == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        private void HalfExtents(float distance, out float halfW, out float halfH)
        {
            halfH = orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfW = halfH * aspect;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw;
            float hh;
            HalfExtents(position.z, out hw, out hh);
            var local = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>
        /// Private in this stub, unlike Unity, where WorldToViewportPoint is public.
        /// </summary>
        private Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hw;
            float hh;
            HalfExtents(local.z, out hw, out hh);
            if (hw == 0f || hh == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (2f * hw) + 0.5f, local.y / (2f * hh) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), transform.rotation * Vector3.forward);
            }
            // The perspective ray starts at the camera's position here. Unity's ray starts on the
            // camera's near plane.
            Vector3 p = ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1f));
            return new Ray(transform.position, p - transform.position);
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;

        /// The renderer's own material, made on first use.
        public Material material
        {
            get { return _material ?? (_material = new Material((Shader)null)); }
            set { _material = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh mesh
        {
            get { return _mesh ?? (_mesh = new Mesh()); }
            set { _mesh = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get { return _positions.Length; }
            set
            {
                var p = new Vector3[Math.Max(0, value)];
                Array.Copy(_positions, p, Math.Min(p.Length, _positions.Length));
                _positions = p;
            }
        }

        public Gradient colorGradient { get; set; } = new Gradient();

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < _positions.Length; i++)
            {
                _positions[i] = positions[i];
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    /// Plays nothing: isPlaying holds from Play until Stop or until the clip's length has passed.
    public sealed class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startedAt;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (_playing && !loop && (object)clip != null && clip.length > 0f && Time.time - _startedAt >= clip.length)
                {
                    _playing = false;
                }
                return _playing;
            }
        }

        public void Play()
        {
            _playing = true;
            _startedAt = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
