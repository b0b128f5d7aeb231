// Stand-in for the Unity engine's transform, physics, audio and UI components, with only the
// members that the scripts, the example host and the tests call. It is not the engine: physics
// knows axis-aligned box colliders and raycasts alone, and audio plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        // Keeps the world position and rotation, as Unity does.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = p;
            rotation = r;
        }

        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 centerOfMass;
        public bool freezeRotation;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
    }

    public class Collision
    {
        public Collision(GameObject gameObject, Vector3 relativeVelocity)
        {
            this.gameObject = gameObject;
            this.relativeVelocity = relativeVelocity;
        }

        public GameObject gameObject { get; }
        public Vector3 relativeVelocity { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        /// <summary>
        /// Casts against the active box colliders, taken as axis-aligned; a ray that starts inside a
        /// box does not hit it, as in Unity.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = maxDistance;
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                // Only box colliders are tested and their rotation is ignored, unlike Unity's
                // raycast, which tests every collider type with its rotation.
                Vector3 centre = box.transform.position + box.center;
                float enter = 0f, exit = nearest;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float low = centre[i] - box.size[i] / 2f, high = centre[i] + box.size[i] / 2f;
                    inside &= origin[i] > low && origin[i] < high;
                    if (direction[i] == 0f)
                    {
                        if (origin[i] < low || origin[i] > high)
                            exit = -1f;
                        continue;
                    }
                    // Distances here are multiples of direction's length, and maxDistance is
                    // compared in those units; Unity normalises direction first, so the two agree
                    // only for a unit direction.
                    float a = (low - origin[i]) / direction[i], b = (high - origin[i]) / direction[i];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                if (inside || enter > exit)
                    continue;
                nearest = enter;
                found = true;
                hitInfo = new RaycastHit { point = origin + direction * enter, collider = box };
            }
            return found;
        }
    }

    public static class LayerMask
    {
        // Unity's built-in layers and the project's user layer.
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "TrafficCar", 8 },
        };

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying, which then stays true; in Unity it turns false when a clip
        /// that does not loop ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
