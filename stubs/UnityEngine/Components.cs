// Stand-in for the Unity engine's components, UI and events (part of the engine, not rebuilt): the members that
// the game's scripts call. Sounds and texts are printed as a player would hear or see them. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : MonoBehaviour
    {
        public delegate void CameraCallback(Camera cam);

        /// <summary>Fired for every active camera, every frame, before it renders.</summary>
        public static CameraCallback onPreRender;

        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Engine.Behaviours().OfType<Camera>().FirstOrDefault(); }
        }

        float UnitsPerPixel
        {
            get { return orthographicSize * 2 / Screen.height; }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 p = transform.position;
            Vector3 origin = new Vector3(p.x + (pos.x - Screen.width / 2f) * UnitsPerPixel, p.y + (pos.y - Screen.height / 2f) * UnitsPerPixel, p.z);
            return new Ray(origin, Vector3.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            Vector3 p = transform.position;
            return new Vector3((pos.x - p.x) / UnitsPerPixel + Screen.width / 2f, (pos.y - p.y) / UnitsPerPixel + Screen.height / 2f, pos.z - p.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float volume = 1;

        public void PlayOneShot(AudioClip clip)
        {
            Engine.Print("sound " + clip.name);
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class ParticleSystem : Component
    {
        float sizeMultiplier = 1;
        float speedMultiplier = 1;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>A view of the system: what is set on it reaches the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float startSizeMultiplier
            {
                get { return system.sizeMultiplier; }
                set { system.sizeMultiplier = value; }
            }

            public float startSpeedMultiplier
            {
                get { return system.speedMultiplier; }
                set { system.speedMultiplier = value; }
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteAlways : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) Engine.Try(() => call());
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }

    public class Text : MonoBehaviour
    {
        string shown = "";
        public Color color = new Color(0, 0, 0, 1);

        public string text
        {
            get { return shown; }
            set
            {
                shown = value;
                Engine.Print("text " + gameObject.name + ": " + value?.Replace("\n", "\\n"));
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        /// <summary>The Text that shows what was typed.</summary>
        public Text textComponent;

        public string text
        {
            get { return textComponent.text; }
            set { textComponent.text = value; }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void OnEnable()
        {
            current = this;
        }

        /// <summary>The start presses buttons by name and the board by its points, so the pointer is never over the UI.</summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        BeforeImageEffects
    }
}
