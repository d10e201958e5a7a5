using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.Editors.Player
{
    /// <summary>
    /// The start: plays Unity's part for the editor scene. It loads the scene, runs its frames and
    /// reads typed commands from standard input, one a line:
    ///   call &lt;target&gt; &lt;method&gt; [args]   what a button bound to that handler does
    ///   set &lt;target&gt;.&lt;field&gt; &lt;value&gt;    typing into a field, ticking a box, picking an option
    ///   show [&lt;target&gt;]                 the active objects under it, with their texts and values
    ///   reload                          the scene loaded again, as when the game hands back after a test run
    ///   wait &lt;seconds&gt;                  time passing with no input
    ///   quickboot [runMission]          a test scene holding QuickBoot, with a MissionDataHolder when runMission is given
    ///   key &lt;key&gt; [down|up]             holds or lets go a key; without down or up, presses it once
    ///   mouse &lt;x,y&gt;                     moves the pointer to that screen point (pixels from the bottom left)
    /// A target is a component type or an object name, optionally after its parents' names
    /// ("missionEditor/FileManagerController"), each optionally with "#n" for the n-th of several
    /// ("commandNode#2/TextFieldFormController#3"). After each command the frames run until no
    /// coroutine or tween is pending.
    /// </summary>
    public static class Program
    {
        private static GameObject scene;
        /// <summary>The object the last drag began on: what a pointer event drops.</summary>
        private static GameObject dragged;

        public static void Main()
        {
            Load();
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Execute(line);
            }
        }

        /// <summary>Loads the editor scene afresh and runs its first frames.</summary>
        public static GameObject Load()
        {
            FrameLoop.Clear();
            scene = EditorScene.Load();
            FrameLoop.RunUntilIdle();
            return scene;
        }

        /// <summary>Runs one command, then the frames; a wrong command or a throw is printed.</summary>
        public static void Execute(string line)
        {
            try
            {
                run(split(line));
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException t ? t.InnerException : e;
                Console.WriteLine("error: " + cause.GetType().Name + ": " + cause.Message);
            }
            FrameLoop.RunUntilIdle();
        }

        private static void run(List<string> words)
        {
            switch (words[0])
            {
                case "reload":
                    // What the game does when a test run ends: it hands back to the editor scene.
                    Load();
                    break;
                case "wait" when words.Count == 2:
                    for (float end = Time.time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture); Time.time < end;) FrameLoop.Step();
                    break;
                case "quickboot":
                    FrameLoop.Clear();
                    scene = EditorScene.QuickBootScene(words.Count > 1 ? bool.Parse(words[1]) : (bool?)null);
                    break;
                case "call" when words.Count >= 3:
                    call(words[1], words[2], words.Skip(3).ToArray());
                    break;
                case "set" when words.Count >= 3 && words[1].Contains('.'):
                    int dot = words[1].LastIndexOf('.');
                    set(words[1].Substring(0, dot), words[1].Substring(dot + 1), string.Join(" ", words.Skip(2)));
                    break;
                case "key" when words.Count >= 2:
                    KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                    if (words.Count == 2 || words[2] == "down") Input.SetKey(key, true);
                    if (words.Count == 2 || words[2] == "up") Input.SetKey(key, false);
                    break;
                case "mouse" when words.Count == 2:
                    Input.mousePosition = vector(words[1]);
                    break;
                case "show":
                    foreach (GameObject go in words.Count > 1 ? find(words[1]).Select(o => o is Component c ? c.gameObject : (GameObject)o).Distinct() : roots)
                    {
                        print(go, 0);
                    }
                    break;
                default:
                    Console.WriteLine("error: commands are: call <target> <method> [args] | set <target>.<field> <value> | show [<target>] | reload | wait <seconds> | quickboot [runMission] | key <key> [down|up] | mouse <x,y>");
                    break;
            }
        }

        /// <summary>Words, where double quotes keep spaces in one word ("" is the empty word).</summary>
        private static List<string> split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            foreach (char ch in line.Trim())
            {
                if (ch == '"') { quoted = !quoted; word = word ?? new StringBuilder(); }
                else if (ch == ' ' && !quoted) { if (word != null) words.Add(word.ToString()); word = null; }
                else (word = word ?? new StringBuilder()).Append(ch);
            }
            if (word != null) words.Add(word.ToString());
            return words;
        }

        /// <summary>The objects a target names: active ones first, else inactive ones.</summary>
        private static List<object> find(string target, GameObject root = null)
        {
            string[] path = target.Split('/');
            int anchor = Array.FindIndex(path, p => p.Contains('#'));
            if (anchor >= 0 && anchor < path.Length - 1)
            {
                // The rest of the path is looked for under the one object picked by number.
                object picked = find(string.Join("/", path.Take(anchor + 1)), root)[0];
                return find(string.Join("/", path.Skip(anchor + 1)), picked as GameObject ?? ((Component)picked).gameObject);
            }
            string[] pick = path[path.Length - 1].Split('#');
            string last = path[path.Length - 1] = pick[0];
            List<object> found = new List<object>();
            foreach (GameObject go in root != null ? all(root) : roots.SelectMany(all))
            {
                if (go.name == last && parentsMatch(go.transform.parent, path)) found.Add(go);
                if (!parentsMatch(go.transform, path)) continue;
                found.AddRange(go.GetComponents<Component>().Where(c => c.GetType().Name == last || c.GetType().FullName.EndsWith("." + last)));
            }
            List<object> active = found.Where(o => (o as GameObject ?? ((Component)o).gameObject).activeInHierarchy).ToList();
            List<object> result = active.Count > 0 ? active : found;
            if (pick.Length > 1) result = result.Skip(int.Parse(pick[1]) - 1).Take(1).ToList();
            if (result.Count == 0) throw new ArgumentException("nothing is named " + target);
            return result;
        }

        /// <summary>Whether the names before the last one in the path are those of t or its parents, in order.</summary>
        private static bool parentsMatch(Transform t, string[] path)
        {
            for (int i = path.Length - 2; i >= 0; i--)
            {
                while (t != null && t.name != path[i]) t = t.parent;
                if (t == null) return false;
                t = t.parent;
            }
            return true;
        }

        /// <summary>The scene, then the objects of the 3D world made at the top level.</summary>
        private static IEnumerable<GameObject> roots => UnityEngine.Object.FindObjectsOfType<GameObject>(true).Where(g => g.transform.parent == null).ToList();

        private static IEnumerable<GameObject> all(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (GameObject g in all(child.gameObject)) yield return g;
            }
        }

        private static object single(List<object> found, string target)
        {
            if (found.Count > 1)
            {
                throw new ArgumentException(target + " names " + found.Count + " objects: " + string.Join(", ", found.Take(5).Select(pathOf)));
            }
            return found[0];
        }

        private static string pathOf(object o)
        {
            Transform t = (o as GameObject ?? ((Component)o).gameObject).transform;
            string path = t.name;
            while ((t = t.parent) != null && t.gameObject != scene) path = t.name + "/" + path;
            return path + (o is Component ? "/" + o.GetType().Name : "");
        }

        private static void call(string target, string methodName, string[] args)
        {
            List<object> found = find(target);
            // An object named by its name answers for its components' handlers too.
            List<object> owners = found.SelectMany(o => o is GameObject go ? new object[] { go }.Concat(go.GetComponents<Component>()) : new[] { o }).ToList();
            foreach (object owner in owners.Distinct())
            {
                foreach (MethodInfo method in owner.GetType().GetMethods().Where(m => m.Name == methodName))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (args.Length > parameters.Length || args.Length < parameters.Count(p => !p.IsOptional)) continue;
                    object[] values = new object[parameters.Length];
                    bool fits = true;
                    for (int i = 0; i < parameters.Length && fits; i++)
                    {
                        if (i >= args.Length) values[i] = parameters[i].DefaultValue;
                        else fits = tryParse(args[i], parameters[i].ParameterType, out values[i]);
                    }
                    if (!fits) continue;
                    if (methodName == "OnBeginDrag") dragged = (owner as Component)?.gameObject;
                    object result = method.Invoke(owner, values);
                    if (methodName == "OnEndDrag") dragged = null;
                    if (result != null && method.ReturnType != typeof(void)) Console.WriteLine(result);
                    return;
                }
            }
            throw new ArgumentException("no method " + methodName + " taking " + args.Length + " such arguments on " + target);
        }

        private static bool tryParse(string text, Type type, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string)) value = text;
                else if (type.IsEnum) value = Enum.Parse(type, text, true);
                else if (type == typeof(DirectoryInfo)) value = new DirectoryInfo(text);
                else if (type == typeof(FileInfo)) value = new FileInfo(text);
                else if (type == typeof(PointerEventData)) value = pointer(text);
                else if (type == typeof(Vector3) || type == typeof(Vector2)) value = type == typeof(Vector2) ? (Vector2)vector(text) : vector(text);
                else if (type.IsPrimitive) value = Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
                return value != null;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                return false;
            }
        }

        /// <summary>"x,y" or "x,y,z".</summary>
        private static Vector3 vector(string text)
        {
            float[] v = numbers(text + ",0");
            return new Vector3(v[0], v[1], v[2]);
        }

        /// <summary>Comma-separated numbers; a colour is "r,g,b" or "r,g,b,a".</summary>
        private static float[] numbers(string text) => text.Split(',').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

        /// <summary>
        /// A pointer event of a button ("left", "right"), with "@x,y" the screen point the pointer
        /// moves to first; it carries the object the last drag began on.
        /// </summary>
        private static PointerEventData pointer(string text)
        {
            string[] parts = text.Split('@');
            if (parts.Length > 1) Input.mousePosition = vector(parts[1]);
            return new PointerEventData(EventSystem.current) { button = Enum.Parse<PointerEventData.InputButton>(parts[0], true), pointerDrag = dragged };
        }

        /// <summary>Types into a field, ticks a box or picks an option, as the user would; plain fields are set.</summary>
        private static void set(string target, string field, string text)
        {
            object owner = single(find(target), target);
            MemberInfo member = owner.GetType().GetMember(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault()
                ?? throw new ArgumentException(target + " has no field " + field);
            Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
            object current = member is FieldInfo fi ? fi.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);
            switch (current)
            {
                case InputField input: input.text = text; return;
                case TMP_InputField input: input.text = text; return;
                case Toggle toggle: toggle.isOn = bool.Parse(text); return;
                case Dropdown dropdown: dropdown.value = option(dropdown.options.Select(o => o.text).ToList(), text); return;
                case TMP_Dropdown dropdown: dropdown.value = option(dropdown.options.Select(o => o.text).ToList(), text); return;
            }
            if (!tryParse(text, type, out object value)) throw new ArgumentException(text + " is not a " + type.Name);
            if (member is FieldInfo plain) plain.SetValue(owner, value); else ((PropertyInfo)member).SetValue(owner, value);
        }

        private static int option(List<string> options, string text)
        {
            int index = options.IndexOf(text);
            if (index < 0 && !int.TryParse(text, out index)) throw new ArgumentException("no option " + text + " among: " + string.Join(", ", options));
            return index;
        }

        /// <summary>The screen: each active object with what its controls hold.</summary>
        private static void print(GameObject go, int depth)
        {
            if (!go.activeInHierarchy) return;
            List<string> parts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text text: parts.Add("\"" + text.text + "\""); break;
                    case TMP_Text text: parts.Add("\"" + text.text + "\""); break;
                    case InputField input: parts.Add("[" + input.text + "]"); break;
                    case TMP_InputField input: parts.Add("[" + input.text + "]"); break;
                    case Toggle toggle: parts.Add(toggle.isOn ? "[x]" : "[ ]"); break;
                    case Dropdown d: parts.Add("<" + (d.options.Count > d.value ? d.options[d.value].text : "") + "> of " + d.options.Count); break;
                    case TMP_Dropdown d: parts.Add("<" + (d.options.Count > d.value ? d.options[d.value].text : "") + "> of " + d.options.Count); break;
                    case Button button: parts.Add(button.interactable ? "(button)" : "(button, disabled)"); break;
                    case Image image when image.sprite != null: parts.Add("{" + image.sprite.name + "}"); break;
                    // An object of the 3D world: where it is, how it is turned and where the main camera shows it.
                    case BoxCollider box: Vector3 at = box.transform.TransformPoint(box.center); parts.Add("at " + at + " turned " + box.transform.eulerAngles + (Camera.main ? " screen " + (Vector2)Camera.main.WorldToScreenPoint(at) : "")); break;
                    case MonoBehaviour mb when mb.GetType().Assembly != typeof(MonoBehaviour).Assembly: parts.Add(mb.GetType().Name); break;
                }
            }
            Console.WriteLine(new string(' ', depth * 2) + go.name + (parts.Count > 0 ? " " + string.Join(" ", parts) : ""));
            foreach (Transform child in go.transform)
            {
                print(child.gameObject, depth + 1);
            }
        }
    }
}
