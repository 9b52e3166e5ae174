using System;
using System.Collections;
using UnityEngine;

namespace TinyFrameWork
{
    public static class GameUtility
    {
        /// <summary>
        /// The child of that name at any depth, or at that slash path. The children are walked
        /// depth first; a name not found among them is then looked up from the root with Find.
        /// </summary>
        public static Transform FindDeepChild(GameObject root, string childName)
        {
            Transform found = Search(root.transform, childName);
            return found != null ? found : root.transform.Find(childName);
        }

        public static T FindDeepChild<T>(GameObject root, string childName)
        {
            Transform t = FindDeepChild(root, childName);
            return t == null ? default(T) : t.GetComponent<T>();
        }

        static Transform Search(Transform parent, string childName)
        {
            foreach (Transform child in parent)
            {
                Transform hit = Matches(child, childName) ? child : Search(child, childName);
                if (hit != null)
                {
                    return hit;
                }
            }
            return null;
        }

        /// <summary>Whether the child's path ends with the name or slash path asked for.</summary>
        static bool Matches(Transform t, string childName)
        {
            string[] parts = childName.Split('/');
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        /// <summary>Waits the seconds, then runs the action; started with StartCoroutine.</summary>
        public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            action();
        }
    }
}
