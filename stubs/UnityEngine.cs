// A plain stand-in for the Unity engine, not Unity itself: only the types and members that src/
// and example/ call. Engine.cs holds the running part.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the few Unity types the game calls, with positions kept as plain fields and
    /// rotation left out.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the object with its children and components, pointing references inside the
        /// original at the copy's own parts, and puts the copy into the running scene.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, copies);
            foreach (Object part in copies.Values)
            {
                for (System.Type type = part.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(part) is Object value && copies.TryGetValue(value, out Object own))
                        {
                            field.SetValue(part, own);
                        }
                    }
                }
            }
            // The rotation argument is ignored here, unlike Unity, which applies it to the copy.
            copy.transform.position = position;
            copy.transform.SetParent(parent);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                Component own = (Component)component.MemberwiseClone();
                copies[component] = own;
                copy.components.Add(own);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        // The Transform always comes first.
        public List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub; Unity also sends OnEnable or OnDisable to the
            // object's enabled behaviours.
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public bool awoken;
        public bool started;
        // A disabled behaviour gets no Update.
        public bool enabled = true;
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field here: moving a parent leaves its children's positions unchanged, unlike
        /// Unity, where position is in world space and children move with their parent.
        /// </summary>
        public Vector3 position;
        public Transform parent;
        public List<Transform> children = new List<Transform>();

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class Collider2D : Component
    {
    }

    /// <summary>
    /// Holds only x and y, unlike Unity's Vector3, which also has z.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector3 up = new Vector3(0, 1);
        public static Vector3 right = new Vector3(1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color white = new Color(1, 1, 1);
        public static Color green = new Color(0, 1, 0);
        public static Color red = new Color(1, 0, 0);
        public static Color yellow = new Color(1, 1, 0);
    }

    public enum KeyCode
    {
        W,
        A,
        S,
        D,
        R,
        Escape
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        // The upper bound is left out.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }
}
