// Stand-in for the Unity engine (UnityEngine), written for this project: Camera, looking along +z, with screen/world mapping.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in SceneRunner.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy && !g.dying)
                        foreach (Component c in g.components)
                            if (c is Camera cam && cam.enabled && !cam.dying) return cam;
                return null;
            }
        }

        /// <summary>World units per screen pixel at the given depth in front of the camera.</summary>
        float UnitsPerPixel(float depth)
        {
            float half = orthographic ? orthographicSize : depth * MathF.Tan(fieldOfView * MathF.PI / 360f);
            return half / (Screen.height / 2f);
        }

        /// <summary>
        /// Like WorldToScreenPoint below, this ignores the camera's rotation, which Unity applies,
        /// so the mapping holds only for a camera looking along +z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float k = UnitsPerPixel(position.z);
            return new Vector3(p.x + (position.x - Screen.width / 2f) * k, p.y + (position.y - Screen.height / 2f) * k, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float d = position.z - p.z, k = UnitsPerPixel(d);
            return new Vector3(Screen.width / 2f + (position.x - p.x) / k, Screen.height / 2f + (position.y - p.y) / k, d);
        }

        internal void MouseRay(out Vector3 origin, out Vector3 direction)
        {
            Vector3 m = Input.mousePosition;
            origin = orthographic ? ScreenToWorldPoint(new Vector3(m.x, m.y, 0f)) : transform.position;
            direction = orthographic ? Vector3.forward : ScreenToWorldPoint(new Vector3(m.x, m.y, 1f)) - origin;
        }
    }
}
