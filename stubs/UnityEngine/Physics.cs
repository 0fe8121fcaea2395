// Stand-in for the game engine's (UnityEngine) cameras and physics: orthographic cameras, box colliders and
// raycasts. Bodies and joints only hold their settings: nothing is simulated.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking along its forward axis; orthographicSize is half the screen's height in
    /// world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// The enabled camera of the active object tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.camera).FirstOrDefault(c => c != null && c.enabled);

        float PixelsPerUnit => Screen.height / 2f / orthographicSize;

        public Ray ScreenPointToRay(Vector3 position)
        {
            var offset = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0) * (1 / PixelsPerUnit);
            return new Ray(transform.position + transform.rotation * offset, transform.rotation * new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + local.x * PixelsPerUnit, Screen.height / 2f + local.y * PixelsPerUnit, local.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// A box of that size around its object's world position, not turned with it.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public class SpringJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
        public Rigidbody rigidbody;
    }

    public static class Physics
    {
        /// <summary>
        /// Finds the nearest enabled box collider of an active object on a layer in the mask, within the
        /// distance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default;
            var boxes = Engine.objects.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.components).OfType<BoxCollider>().Where(c => c.enabled);
            foreach (var box in boxes)
            {
                Vector3 centre = box.transform.position;
                float near = 0, far = distance;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i], low = centre[i] - box.size[i] / 2, high = centre[i] + box.size[i] / 2;
                    if (d == 0)
                    {
                        if (o < low || o > high)
                            far = -1;
                        continue;
                    }
                    near = Math.Max(near, Math.Min((low - o) / d, (high - o) / d));
                    far = Math.Min(far, Math.Max((low - o) / d, (high - o) / d));
                }
                if (near > far)
                    continue;
                distance = near;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, transform = box.transform, rigidbody = box.GetComponent<Rigidbody>() };
            }
            return hitInfo.transform != null;
        }
    }
}
