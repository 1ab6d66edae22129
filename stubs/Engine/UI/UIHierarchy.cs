// Stand-in helper (no Unity counterpart): walks the live scene's active objects for the UI stand-ins and Player.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class UIHierarchy
    {
        // Active objects, depth-first in sibling order, from each of Player.Roots().
        public static List<GameObject> ActiveObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject root in Player.Roots())
            {
                if (root != null)
                {
                    Collect(root.transform, result);
                }
            }
            return result;
        }

        private static void Collect(Transform t, List<GameObject> result)
        {
            if (t == null || !t.gameObject.activeSelf)
            {
                return;
            }
            result.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), result);
            }
        }

        public static List<T> ActiveComponents<T>() where T : Component
        {
            List<T> result = new List<T>();
            foreach (GameObject go in ActiveObjects())
            {
                foreach (T component in go.GetComponents<T>())
                {
                    if (component != null)
                    {
                        result.Add(component);
                    }
                }
            }
            return result;
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            Transform t = go.transform.parent;
            while (t != null)
            {
                path = t.name + "/" + path;
                t = t.parent;
            }
            return path;
        }

        public static int DepthOf(GameObject go)
        {
            int depth = 0;
            Transform t = go.transform.parent;
            while (t != null)
            {
                depth++;
                t = t.parent;
            }
            return depth;
        }
    }
}
