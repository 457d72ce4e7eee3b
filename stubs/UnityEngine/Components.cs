// Stand-in for Unity's built-in components that the game uses: renderers, Animator, AudioSource, Camera,
// Canvas and the 2D physics it needs (box overlap by separating axes, raycasts against boxes on layers).
// Nothing is drawn; renderers and gizmos only hold their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class TrailRenderer : Behaviour
    {
        public string sortingLayerName;
    }

    public class Animator : Behaviour
    {
        public string mState;

        public void Play(string stateName) => mState = stateName;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>
        /// Only held here: nothing plays on awake, whereas Unity starts the clip when the source
        /// awakes with this set.
        /// </summary>
        public bool playOnAwake = true;
        float mPlayingUntil = -1f;

        public bool isPlaying => clip != null && mPlayingUntil >= 0 && (loop || Time.time < mPlayingUntil);

        public void Play() => mPlayingUntil = Time.time + (clip == null ? 0 : clip.length);
        public void Stop() => mPlayingUntil = -1f;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// The position is set at once here; Unity's Rigidbody2D.MovePosition moves the body during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2[] Corners()
        {
            Vector3 scale = transform.lossyScale, center = transform.position;
            float hx = size.x * Math.Abs(scale.x) / 2, hy = size.y * Math.Abs(scale.y) / 2, rotation = transform.WorldRotation;
            return new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) }
                .Select(p => (Vector2)(Transform.Rotate(p, rotation) + center)).ToArray();
        }

        /// <summary>
        /// Tests box overlap at the moment of the call and gives false for any other collider kind;
        /// Unity's IsTouching reports contacts found by the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other)
        {
            if (!(other is BoxCollider2D box) || !isActiveAndEnabled || !box.isActiveAndEnabled)
                return false;
            Vector2[] a = Corners(), b = box.Corners();
            foreach (Vector2[] shape in new[] { a, b })
                for (int i = 0; i < 2; i++)
                {
                    Vector2 axis = shape[i + 1] - shape[i];
                    float aMin = a.Min(p => Vector2.Dot(p, axis)), aMax = a.Max(p => Vector2.Dot(p, axis));
                    float bMin = b.Min(p => Vector2.Dot(p, axis)), bMax = b.Max(p => Vector2.Dot(p, axis));
                    if (aMax < bMin || bMax < aMin)
                        return false;
                }
            return true;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (GameObject go in Player.SceneObjects())
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.isActiveAndEnabled || (layerMask & (1 << go.layer)) == 0)
                    continue;
                float rotation = -go.transform.WorldRotation;
                Vector3 scale = go.transform.lossyScale;
                Vector2 o = Transform.Rotate((Vector3)origin - go.transform.position, rotation), d = Transform.Rotate(direction, rotation);
                float[] half = { box.size.x * Math.Abs(scale.x) / 2, box.size.y * Math.Abs(scale.y) / 2 };
                float[] from = { o.x, o.y }, dir = { d.x, d.y };
                float enter = 0f, exit = distance;
                for (int i = 0; i < 2 && enter <= exit; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-6f)
                    {
                        if (Math.Abs(from[i]) > half[i])
                            enter = float.MaxValue;
                        continue;
                    }
                    float t1 = (-half[i] - from[i]) / dir[i], t2 = (half[i] - from[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit && enter < hit.distance)
                    hit = new RaycastHit2D { collider = box, distance = enter };
            }
            return hit;
        }
    }

    public static class LayerMask
    {
        static readonly List<string> sNames = new List<string> { "Default" };

        /// <summary>
        /// An unknown name is added here and gets the next free index; Unity gives -1 for a layer
        /// name that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!sNames.Contains(layerName))
                sNames.Add(layerName);
            return sNames.IndexOf(layerName);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Player.SceneObjects().Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / HalfWidth * Screen.width / 2 + Screen.width / 2f,
                (p.y - c.y) / orthographicSize * Screen.height / 2 + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth + c.x,
                (s.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize + c.y, s.z + c.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
