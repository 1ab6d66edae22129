// Stand-in for Unity's Instantiate: deep-clones a hierarchy and points references inside it at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                // Copies every instance field, private and non-serialized ones too, where Unity's
                // Instantiate carries over only serialized fields.
                CopyFields(so, copy, new Dictionary<object, object>(), true);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object comes back as the same instance rather than a copy, as Unity makes
            // for a Material, say.
            if (source == null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Player.AsAsset(() => CreateTree(source, map));
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map, false);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                if (worldSpace) { Vector3 p = t.localPosition; Quaternion r = t.localRotation; Vector3 s = t.localScale; t.SetParent(parent, false); t.position = p; t.rotation = r; }
                else t.SetParent(parent, false);
            }
            else
            {
                Player.MoveRoot(clone, Player.CreationScene);
            }
            if (place.HasValue)
            {
                t.position = place.Value.pos;
                t.rotation = place.Value.rot;
            }
            Player.ActivateNew(clone);
            return original is Component oc ? (Object)map[oc] : clone;
        }

        static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name, source.transform is RectTransform);
            g.activeSelfFlag = source.activeSelfFlag;
            g.tag = source.tag;
            g.layer = source.layer;
            map[source] = g;
            Transform st = source.transform, gt = g.transform;
            map[st] = gt;
            gt.localPosition = st.localPosition;
            gt.localRotation = st.localRotation;
            gt.localScale = st.localScale;
            if (st is RectTransform sr && gt is RectTransform gr)
            {
                gr.sizeDelta = sr.sizeDelta;
                gr.pivot = sr.pivot;
                gr.anchorMin = sr.anchorMin;
                gr.anchorMax = sr.anchorMax;
            }
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                g.components.Add(copy);
                if (copy is MonoBehaviour mb) Player.Register(mb);
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                if (child.gameObject.destroyed) continue;
                var cg = CreateTree(child.gameObject, map);
                Player.RemoveRoot(cg);
                cg.transform.parentTr = gt;
                gt.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engineType) continue;
                    if (!engineType && !all && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute)) && !engineType) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
                }
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            // A delegate has its targets pointed at the clones, though Unity does not serialize
            // plain delegate fields and leaves them unset in its clone.
            if (v is Delegate d) return Remap(d, map);
            if (depth > 8) return v;
            Type type = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CloneValue(item, map, depth + 1));
                return list;
            }
            if (type.IsValueType) return v;
            if (type.IsSerializable && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                Delegate one = part;
                if (part.Target != null && map.TryGetValue(part.Target, out var target))
                    one = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                result = Delegate.Combine(result, one);
            }
            return result;
        }
    }
}
