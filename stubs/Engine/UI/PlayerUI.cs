// Stand-in-only controls, UI part: find, click, type into and drag the live UI, bind scene events, and read the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Player
    {
        // The first active object, depth-first from Player.Roots(), named nameOrPath, or whose
        // full path ends with it ("Canvas/Panel/Button", "Panel/Button").
        public static GameObject FindActive(string nameOrPath)
        {
            return FindActive(nameOrPath, null);
        }

        // As FindActive, but among several matches the first that passes prefer wins.
        private static GameObject FindActive(string nameOrPath, Func<GameObject, bool> prefer)
        {
            if (string.IsNullOrEmpty(nameOrPath))
            {
                return null;
            }
            string wanted = nameOrPath.Trim('/');
            // "name[2]": the second active object of that name or path, for clones that share a name.
            int nth = 0;
            System.Text.RegularExpressions.Match indexed = System.Text.RegularExpressions.Regex.Match(wanted, @"^(.+)\[(\d+)\]$");
            if (indexed.Success)
            {
                wanted = indexed.Groups[1].Value;
                nth = int.Parse(indexed.Groups[2].Value, CultureInfo.InvariantCulture);
            }
            bool isPath = wanted.IndexOf('/') >= 0;
            GameObject first = null;
            foreach (GameObject go in UIHierarchy.ActiveObjects())
            {
                bool match;
                if (isPath)
                {
                    string path = UIHierarchy.PathOf(go);
                    match = path == wanted || path.EndsWith("/" + wanted, StringComparison.Ordinal);
                }
                else
                {
                    match = go.name == wanted;
                }
                if (!match)
                {
                    continue;
                }
                if (nth > 0)
                {
                    if (--nth == 0)
                    {
                        return go;
                    }
                    continue;
                }
                if (prefer == null || prefer(go))
                {
                    return go;
                }
                if (first == null)
                {
                    first = go;
                }
            }
            return first;
        }

        // A press and release on the object, as Unity's input module sends them: pointer down up the
        // parents, pointer up to the pressed object, then the click when it is the click handler.
        // Button invokes onClick when active and interactable, Toggle flips, EventTrigger runs its
        // PointerDown/PointerUp/PointerClick entries, and any other pointer handlers run.
        public static bool Click(string nameOrPath)
        {
            GameObject go = FindActive(nameOrPath, HandlesPointer);
            if (go == null)
            {
                return false;
            }
            PointerEventData data = Press(go);

            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                data.pointerClick = clickHandler;
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            data.pointerPress = null;
            data.rawPointerPress = null;
            return true;
        }

        // Focuses the InputField on (or above) the object, sets its text (firing onValueChanged when
        // it changes) and ends the edit (firing onEndEdit). False when there is none, or it is not
        // interactable or read-only.
        public static bool Type(string nameOrPath, string text)
        {
            GameObject go = FindActive(nameOrPath, g => g.GetComponent<InputField>() != null);
            if (go == null)
            {
                return false;
            }
            InputField field = go.GetComponent<InputField>();
            if (field == null)
            {
                field = go.GetComponentInParent<InputField>();
            }
            if (field == null)
            {
                return false;
            }
            return field.TypeText(text);
        }

        // Pointer down on the object, as Unity's input module sends it: up the parents, else the click
        // handler takes the press.
        private static PointerEventData Press(GameObject go)
        {
            PointerEventData data = NewPointer(go);
            data.eligibleForClick = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            data.clickCount = 1;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = pressed ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.rawPointerPress = go;
            return data;
        }

        // A UI drag from one object onto another, in the order Unity's input module sends it:
        // pointer down, initialize-potential-drag, begin drag (at the source), drag (with the pointer
        // at the target), pointer up, drop on the target (up its parents), end drag. The pointer
        // (Input's touch and mouse position) is held at the target for one frame before it is
        // released, as a real drag spans frames.
        public static bool Drag(string nameOrPath, string targetNameOrPath)
        {
            GameObject source = FindActive(nameOrPath, g => ExecuteEvents.CanHandleEvent<IDragHandler>(g));
            GameObject target = FindActive(targetNameOrPath, g => ExecuteEvents.CanHandleEvent<IDropHandler>(g));
            if (source == null || target == null)
            {
                return false;
            }
            Drag(source, ScreenPoint(target), target);
            return true;
        }

        // The same drag from the object by a screen offset, released over no other object: no drop.
        public static bool Drag(string nameOrPath, Vector2 offset)
        {
            GameObject source = FindActive(nameOrPath, g => ExecuteEvents.CanHandleEvent<IDragHandler>(g));
            if (source == null)
            {
                return false;
            }
            Drag(source, ScreenPoint(source) + offset, null);
            return true;
        }

        private static void Drag(GameObject source, Vector2 to, GameObject target)
        {
            PointerEventData data = Press(source);
            Vector2 from = data.position;
            Input.SetTouch(from, TouchPhase.Began);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(source);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
            }

            data.delta = to - from;
            data.position = to;
            data.pointerCurrentRaycast = RaycastAt(target ?? source, to);
            data.pointerEnter = target ?? source;
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
            Input.SetTouch(to, TouchPhase.Moved);
            Frame();

            data.delta = Vector2.zero;
            if (data.pointerPress != null)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            }
            if (data.pointerDrag != null && data.dragging)
            {
                if (target != null)
                {
                    ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dropHandler);
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            Input.ClearTouch();
            data.dragging = false;
            data.pointerDrag = null;
            data.pointerPress = null;
            data.rawPointerPress = null;
        }

        // The screen as text: the active scene, then each active object that shows text or takes
        // input, indented two spaces a level, with its path and what it shows (a world-space
        // TextMesh in a camera's view also with its world position).
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');
            foreach (GameObject go in UIHierarchy.ActiveObjects())
            {
                string indent = new string(' ', 2 * UIHierarchy.DepthOf(go));
                string path = UIHierarchy.PathOf(go);
                foreach (string what in Describe(go))
                {
                    sb.Append(indent).Append(path).Append(' ').Append(what).Append('\n');
                }
            }
            return sb.ToString();
        }

        // Binds a scene or prefab event to a method by name, as Unity's inspector does: the call is
        // kept as data, so a clone of the object calls the clone's method.
        public static void AddPersistentListener(UnityEventBase unityEvent, Object target, string methodName)
        {
            unityEvent.AddPersistent(target, methodName, false, null);
        }

        // The same with a fixed argument (an int, float, string, bool or Object), as the inspector allows.
        public static void AddPersistentListener(UnityEventBase unityEvent, Object target, string methodName, object argument)
        {
            unityEvent.AddPersistent(target, methodName, true, argument);
        }

        private static IEnumerable<string> Describe(GameObject go)
        {
            List<string> lines = new List<string>();
            InputField field = go.GetComponent<InputField>();
            if (field != null && field.isActiveAndEnabled)
            {
                lines.Add("[InputField" + Disabled(field) + "] " + Quote(field.DisplayText));
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.isActiveAndEnabled)
            {
                lines.Add("[Toggle " + (toggle.isOn ? "on" : "off") + Disabled(toggle) + "]");
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null && slider.isActiveAndEnabled)
            {
                lines.Add("[Slider " + slider.value.ToString(CultureInfo.InvariantCulture) + Disabled(slider) + "]");
            }
            Button button = go.GetComponent<Button>();
            if (button != null && button.isActiveAndEnabled)
            {
                lines.Add("[Button" + Disabled(button) + "]");
            }
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && !string.IsNullOrEmpty(mesh.text) && InView(go.transform.position))
            {
                Vector3 p = go.transform.position;
                lines.Add("[TextMesh] " + Quote(mesh.text) + " at " + p.x.ToString("0.##", CultureInfo.InvariantCulture) + " " + p.y.ToString("0.##", CultureInfo.InvariantCulture));
            }
            Text text = go.GetComponent<Text>();
            if (text != null && text.isActiveAndEnabled && !IsFieldLabel(text) && !Invisible(text))
            {
                string shown = text.text;
                if (!string.IsNullOrEmpty(shown))
                {
                    lines.Add("[Text] " + Quote(shown));
                }
            }
            return lines;
        }

        // A world point some camera sees (any point when no camera is on).
        private static bool InView(Vector3 p)
        {
            Camera[] cameras = Camera.allCameras;
            foreach (Camera cam in cameras)
            {
                Vector3 v = cam.WorldToViewportPoint(p);
                if (v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f)
                {
                    return true;
                }
            }
            return cameras.Length == 0;
        }

        private static string Disabled(Selectable selectable)
        {
            return selectable.IsInteractable() ? "" : " disabled";
        }

        // A fully transparent text, or one under a canvas group faded out, is not on the screen.
        private static bool Invisible(Text text)
        {
            if (text.color.a <= 0f)
            {
                return true;
            }
            for (Transform t = text.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && group.alpha <= 0f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // An InputField's own label repeats its text, which the field's line already shows.
        private static bool IsFieldLabel(Text text)
        {
            InputField field = text.GetComponentInParent<InputField>();
            return field != null && field.textComponent == text;
        }

        private static string Quote(string s)
        {
            if (s == null)
            {
                s = "";
            }
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        private static bool HandlesPointer(GameObject go)
        {
            return ExecuteEvents.CanHandleEvent<IPointerClickHandler>(go)
                || ExecuteEvents.CanHandleEvent<IPointerDownHandler>(go)
                || ExecuteEvents.CanHandleEvent<IPointerUpHandler>(go);
        }

        private static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        private static RaycastResult RaycastAt(GameObject go, Vector2 screenPoint)
        {
            RaycastResult hit = new RaycastResult();
            hit.gameObject = go;
            hit.module = go.GetComponentInParent<BaseRaycaster>();
            hit.worldPosition = go.transform.position;
            hit.screenPosition = screenPoint;
            return hit;
        }

        private static PointerEventData NewPointer(GameObject go)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pointerId = -1;
            data.button = PointerEventData.InputButton.Left;
            data.position = ScreenPoint(go);
            data.pointerCurrentRaycast = RaycastAt(go, data.position);
            data.pointerEnter = go;
            return data;
        }
    }
}
