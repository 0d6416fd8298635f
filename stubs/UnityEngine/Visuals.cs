// Stand-in for the Unity engine: renderers, particles, camera and UI, as plain state (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Something drawn; here only its enabled flag.</summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }

        /// <summary>The same material: the stand-in makes no per-renderer copies.</summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }

        public int sortingOrder { get; set; }
    }

    /// <summary>A sprite's drawing state.</summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }
    }

    /// <summary>A line through points (local space).</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[2];

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= points.Length)
            {
                positionCount = index + 1;
            }
            points[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return points[index];
        }
    }

    /// <summary>A particle effect: only whether it plays and its start colour.</summary>
    public class ParticleSystem : Component
    {
        private Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>The main settings; writes go to the particle system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(system.startColor); }
                set { system.startColor = value.color; }
            }
        }

        /// <summary>A colour setting (a single colour here).</summary>
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }

    /// <summary>A camera: its background colour. Camera.main is the active camera tagged "MainCamera".</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>The alpha of a UI group.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    /// <summary>A UI element with a colour.</summary>
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>UI text.</summary>
    public class Text : Graphic
    {
        public string text { get; set; } = "";

        public Font font { get; set; }
    }

    /// <summary>A UI image with a fill amount.</summary>
    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Kept within 0 to 1.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }
}
