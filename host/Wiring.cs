/*
 * Fills the gaps a scene build leaves. Wire gathers every GameObject under the roots, inactive
 * ones included, and every MonoBehaviour on them. WireScript then walks each non-engine script's
 * fields and hands each still-empty one to Fill, which picks a value by field type, with Child
 * making the named child objects. The script list is taken once before filling, so components Fill
 * adds are not wired in the same call. Fields already set are never touched, so Wire must follow a
 * scene's explicit assignments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Does what Unity's scene loader does with a scene file's empty references: every still-empty
    /// serialized field of an engine type gets a blank object named after the field (GameObject
    /// fields inactive, component fields active), arrays and lists are empty, strings are "",
    /// fields of the project's own script types point at the instance already in the scene.
    /// </summary>
    public static class Wiring
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        /// <summary>Wires every object of the scene being built (or of the given roots).</summary>
        public static void Wire(params GameObject[] roots)
        {
            if (roots.Length == 0) roots = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
            var all = roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).ToList();
            var scripts = all.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
            foreach (var script in scripts.Where(s => s.GetType().Assembly != engine)) WireScript(script, scripts);
        }

        static void WireScript(MonoBehaviour script, List<MonoBehaviour> scene)
        {
            // Walks up the class chain, reading each class's own fields, and stops at the first
            // base type from the engine's core assembly.
            for (Type t = script.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    object value = f.GetValue(script);
                    // A destroyed Unity object compares equal to null, so it counts as empty and
                    // is refilled.
                    if (value is Object o ? o != null : value != null) continue;
                    object filled = Fill(script, f, scene);
                    // A null result leaves the field as it was.
                    if (filled != null) f.SetValue(script, filled);
                }
            }
        }

        static object Fill(MonoBehaviour owner, FieldInfo f, List<MonoBehaviour> scene)
        {
            Type type = f.FieldType;
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject))
            {
                // The GameObject is a child of the owner named after the field, given a
                // RectTransform when the owner has one.
                var g = Child(owner, f.Name, owner.transform is RectTransform);
                g.SetActive(false);
                return g;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.Assembly != engine)
                    return scene.FirstOrDefault(s => type.IsInstanceOfType(s)) ?? (object)Object.FindObjectOfType(type);
                if (typeof(MonoBehaviour).IsAssignableFrom(type) && !type.Namespace.StartsWith("UnityEngine"))
                {
                    var shared = scene.FirstOrDefault(s => type.IsInstanceOfType(s));
                    if (shared != null) return shared;
                }
                // Abstract component types get nothing, since AddComponent cannot make them.
                if (type.IsAbstract) return null;
                bool rect = owner.transform is RectTransform || type.Namespace == "UnityEngine.UI" || type == typeof(RectTransform);
                var child = Child(owner, f.Name, rect);
                if (type == typeof(Transform) || type == typeof(RectTransform)) return child.transform;
                return child.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Player.FindAsset(type);
            // Assets of these types are loaded from Resources by the field's name, and stay null
            // when none is found.
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Font) || type == typeof(Material))
                return Resources.Load(f.Name, type);
            // Other plain serializable classes with a parameterless constructor are created new;
            // value types and delegates are left alone.
            if (!type.IsValueType && !type.IsAbstract && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(type))
                return Activator.CreateInstance(type);
            return null;
        }

        static GameObject Child(Component owner, string name, bool rect)
        {
            var g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // Parenting with worldPositionStays false keeps the new child at zero local position
            // under the owner.
            g.transform.SetParent(owner.transform, false);
            return g;
        }
    }
}
