// The host (plays Unity's part, not Unity's code): one running game driven by text commands, the way
// Unity's player is driven by a person. Each input command is followed by one frame; `screen` and
// `objects` only look. Commands act through input devices, UI events and the screen only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Holds one game run: the constructor starts the engine on scene 0, then each Execute call
    /// parses one line and either acts on the game and advances time, or prints what is visible.
    /// The `output` writer and the `Finished` flag are shared by all the methods, and all text the
    /// session produces goes to that one writer.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Converts `wait` seconds into frames: `wait 1.5` gives RoundToInt(45) = 45 frames, while
        /// `wait 0.01` rounds 0.3 down to 0 frames.
        /// </summary>
        public const int FramesPerSecond = 30;

        /// <summary>
        /// Takes error lines, script exceptions caught by Guard, and the `screen` and `objects`
        /// listings; the constructor also hands it to Engine.Out, so the engine writes to the same
        /// stream.
        /// </summary>
        readonly TextWriter output;

        /// <summary>
        /// Set by `quit`, or after a frame in which the engine asked to quit; from then on Execute
        /// ignores every line and Frames runs nothing.
        /// </summary>
        public bool Finished { get; private set; }

        /// <summary>
        /// Engine.Reset comes first so the assignments after it are not cleared; the random seed
        /// and the scene builder are both set before scene 0 is loaded.
        /// </summary>
        public Session(int seed, TextWriter output)
        {
            this.output = output;
            Engine.Reset();
            Engine.Out = output;
            UnityEngine.Random.InitState(seed);
            Engine.SceneBuilder = Scenes.Build;
            Engine.LoadScene(0);
        }

        /// <summary>
        /// Splits at the first space only: `click  Play ` is trimmed, giving cmd `click` and rest
        /// `Play`. Blank lines and lines starting with `#` are skipped. A FormatException prints
        /// just its usage text, while any other exception is prefixed with its type name.
        /// </summary>
        public void Execute(string line)
        {
            if (Finished || line == null) return;
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            int space = line.IndexOf(' ');
            string cmd = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            try {
                Run(cmd, rest);
            }
            catch (FormatException e) {
                Error(e.Message);
            }
            catch (Exception e) {
                Error(e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>
        /// Commands that `break` are input and get exactly one frame afterwards. Commands that
        /// `return` (frames, wait, screen, objects, quit, unknown, or a failed click, pointer or
        /// type) get no extra frame, so `frames 3` passes three frames and `key Space` passes one.
        /// </summary>
        void Run(string cmd, string rest)
        {
            switch (cmd) {
            case "frames":
                // A zero or negative N passes no frames.
                Frames(ParseInt(rest, "frames N"));
                return;
            case "wait":
                Frames(Mathf.RoundToInt(ParseFloat(rest, "wait SECONDS") * FramesPerSecond));
                return;
            case "mouse": {
                // RemoveEmptyEntries lets `mouse 10   20` still yield exactly two numbers.
                string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (xy.Length != 2) throw new FormatException("usage: mouse X Y");
                Input.SetMousePosition(ParseFloat(xy[0], "mouse X Y"), ParseFloat(xy[1], "mouse X Y"));
                break;
            }
            case "down":
                Input.PressMouse(ParseInt(rest, "down B"));
                break;
            case "up":
                Input.ReleaseMouse(ParseInt(rest, "up B"));
                break;
            case "key":
                Input.PressKey(ParseKey(rest));
                break;
            case "hold":
                Input.HoldKey(ParseKey(rest));
                break;
            case "release":
                Input.ReleaseKey(ParseKey(rest));
                break;
            case "scroll":
                Input.Scroll(ParseFloat(rest, "scroll D"));
                break;
            case "click":
                if (!Click(rest)) return;
                break;
            case "enter":
            case "exit":
                if (!Pointer(cmd, rest, 0)) return;
                break;
            case "press":
            case "lift": {
                string name = rest;
                int button = 0;
                // The whole rest is first tried as a name with indexing off, so `press Slider 1`
                // targets an object named or labelled `Slider 1` if one exists. Only otherwise is
                // the trailing number split off as the mouse button: name `Slider`, button 1.
                if (Find(rest, null, false) == null && SplitIndex(rest, out string head, out int b)) {
                    name = head;
                    button = b;
                }
                if (!Pointer(cmd, name, button)) return;
                break;
            }
            case "type":
                if (!Type(rest)) return;
                break;
            case "screen":
                Screen();
                return;
            case "objects":
                Objects(rest);
                return;
            case "quit":
                Finished = true;
                return;
            default:
                Error("unknown command \"" + cmd + "\"");
                return;
            }
            // Lets the game react to the input just given before the next command is read.
            Frames(1);
        }

        void Frames(int n)
        {
            // Stops early when the game quits during the run, so the remaining frames are dropped.
            for (int i = 0; i < n && !Finished; i++) {
                Engine.Frame();
                if (Engine.QuitRequested) Finished = true;
            }
        }

        /// <summary>
        /// Error lines share one prefix with every parse, lookup and interactability failure.
        /// </summary>
        void Error(string message)
        {
            output.WriteLine("error: " + message);
        }

        // ---- UI targets -------------------------------------------------------------------------

        // Every UI object a person can see: active in the hierarchy, under a Canvas, and not under a
        // CanvasGroup faded out to alpha 0. Hierarchy order (roots in creation order, then children).
        static List<GameObject> VisibleUi()
        {
            // Only root objects start a walk; children are reached through Walk, so each object
            // appears at most once.
            var list = new List<GameObject>();
            foreach (GameObject go in SceneObjects()) {
                if (go.transform.parent == null) Walk(go, false, list);
            }
            return list;
        }

        /// <summary>
        /// Depth-first and parent before child. An object that is inactive itself, or has a
        /// CanvasGroup at alpha 0 or below, is skipped together with its whole subtree. Once a
        /// Canvas is met, `inCanvas` stays true for all descendants, so objects above the Canvas
        /// are never listed.
        /// </summary>
        static void Walk(GameObject go, bool inCanvas, List<GameObject> list)
        {
            if (!go.activeSelf) return;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return;
            inCanvas |= go.GetComponent<Canvas>() != null;
            if (inCanvas) list.Add(go);
            for (int i = 0; i < go.transform.childCount; i++) {
                Walk(go.transform.GetChild(i).gameObject, inCanvas, list);
            }
        }

        // A visible UI object by name; if no object has that name, a button or toggle by its label
        // (the text a person reads on it, e.g. the resolution entry "1920x1080", since the entries
        // made from one template all share the template's name). A trailing number picks the n-th
        // (from 1) of several, e.g. `click OptionsMonitorEntry(Clone) 2`.
        static GameObject Find(string name, Func<GameObject, bool> kind, bool allowIndex = true)
        {
            // The `kind` filter is applied before all three lookups: an exact name wins over a
            // label, and a label wins over an index. An index of 0, a negative index, or one past
            // the count of matches gives null.
            List<GameObject> ui = VisibleUi();
            if (kind != null) ui = ui.Where(kind).ToList();
            GameObject byName = ui.FirstOrDefault(go => go.name == name);
            if (byName != null) return byName;
            GameObject byLabel = ui.FirstOrDefault(go => Label(go) == name);
            if (byLabel != null) return byLabel;
            if (allowIndex && SplitIndex(name, out string head, out int index) && index >= 1) {
                var all = ui.Where(go => go.name == head || Label(go) == head).ToList();
                if (index <= all.Count) return all[index - 1];
            }
            return null;
        }

        static string Label(GameObject go)
        {
            // Reads only the first direct child that has a Text; grandchildren are not searched.
            // Objects that are neither a Button nor a Toggle have no label.
            if (go.GetComponent<Button>() == null && go.GetComponent<Toggle>() == null) return null;
            for (int i = 0; i < go.transform.childCount; i++) {
                Text t = go.transform.GetChild(i).GetComponent<Text>();
                if (t != null) return t.text;
            }
            return null;
        }

        /// <summary>
        /// Splits at the last space: `a b 3` gives head `a b` and index 3. `Play` or `Play x` gives
        /// false. `a -1` gives true with index -1, which callers must range-check.
        /// </summary>
        static bool SplitIndex(string s, out string head, out int index)
        {
            head = s;
            index = 0;
            int space = s.LastIndexOf(' ');
            if (space < 0) return false;
            if (!int.TryParse(s.Substring(space + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out index)) return false;
            head = s.Substring(0, space).TrimEnd();
            return true;
        }

        bool Click(string name)
        {
            // Only buttons and toggles are candidates, so a same-named object of another kind is
            // never picked.
            GameObject go = Find(name, g => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null);
            if (go == null) {
                Error("no visible button or toggle \"" + name + "\"");
                return false;
            }
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            // A blocking CanvasGroup on the object or any parent refuses the click. When both a
            // Button and a Toggle are present, the Button's own flag decides.
            if (!Interactable(go) || (button != null && !button.interactable) || (button == null && !toggle.interactable)) {
                Error("\"" + name + "\" is not interactable");
                return false;
            }
            // The Button's onClick is invoked directly, and a Toggle is flipped by setting isOn;
            // no pointer events are sent to either.
            Guard(() => {
                if (button != null) button.onClick.Invoke();
                else toggle.isOn = !toggle.isOn;
            }, go);
            return true;
        }

        static bool Interactable(GameObject go)
        {
            // Checks the object and every ancestor; a single CanvasGroup with interactable off
            // anywhere in the chain is enough to block.
            for (Transform t = go.transform; t != null; t = t.parent) {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return true;
        }

        // Pointer events as Unity's event system passes them on: enter and exit to the object and
        // each parent, down and up to the first of the object and its parents that handles them.
        bool Pointer(string kind, string name, int button)
        {
            // With indexing on here, `enter Entry 2` can reach the second match.
            GameObject go = Find(name, null);
            if (go == null) {
                Error("no visible UI element \"" + name + "\"");
                return false;
            }
            // The mouse device changes first, so scripts that read Input during the events already
            // see the button as held or released.
            if (kind == "press") Input.PressMouse(button);
            if (kind == "lift") Input.ReleaseMouse(button);
            var data = new PointerEventData(EventSystem.current);
            // 0, 1 and 2 map to Unity's Left, Right and Middle buttons.
            data.button = (PointerEventData.InputButton)button;
            // The event carries the current mouse position set by `mouse`, not the target object's
            // position.
            data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            for (Transform t = go.transform; t != null; t = t.parent) {
                bool handled = false;
                foreach (MonoBehaviour c in t.GetComponents<MonoBehaviour>()) {
                    // Null and disabled components receive nothing; every enabled handler on the
                    // same transform gets the event.
                    if (c == null || !c.enabled) continue;
                    if (kind == "enter" && c is IPointerEnterHandler enter) { Guard(() => enter.OnPointerEnter(data), c); handled = true; }
                    if (kind == "exit" && c is IPointerExitHandler exit) { Guard(() => exit.OnPointerExit(data), c); handled = true; }
                    if (kind == "press" && c is IPointerDownHandler down) { Guard(() => down.OnPointerDown(data), c); handled = true; }
                    if (kind == "lift" && c is IPointerUpHandler up) { Guard(() => up.OnPointerUp(data), c); handled = true; }
                }
                // Press and lift stop at the first transform with a handler, while enter and exit
                // go on to the root.
                if (handled && (kind == "press" || kind == "lift")) break;
            }
            return true;
        }

        bool Type(string rest)
        {
            // The field name ends at the first space, so it cannot contain spaces. Everything
            // after that space is the text, with inner spaces kept: `type NameField Ann Lee` types
            // `Ann Lee`. With no space, the field is still activated and nothing is typed.
            int space = rest.IndexOf(' ');
            string name = space < 0 ? rest : rest.Substring(0, space);
            string text = space < 0 ? string.Empty : rest.Substring(space + 1);
            GameObject go = Find(name, g => g.GetComponent<InputField>() != null);
            if (go == null) {
                Error("no visible input field \"" + name + "\"");
                return false;
            }
            // Only CanvasGroups are checked here, not the field's own interactable flag.
            if (!Interactable(go)) {
                Error("\"" + name + "\" is not interactable");
                return false;
            }
            InputField field = go.GetComponent<InputField>();
            Guard(() => {
                // A person clicks into the field, then types: each character goes through the
                // field's onValidateInput, which may refuse it.
                field.ActivateInputField();
                field.TypeText(text);
            }, go);
            return true;
        }

        // A script exception inside a UI event is reported as the engine reports them, and the
        // program goes on.
        void Guard(Action action, UnityEngine.Object source)
        {
            try {
                action();
            }
            catch (Exception e) {
                // Reports the exception type's full name together with the component's type and
                // its object's name, or the object's name for Click and Type.
                output.WriteLine("exception: " + e.GetType().FullName + ": " + e.Message + " at " + source.GetType().Name + " " + source.name);
            }
        }

        // ---- Looking ----------------------------------------------------------------------------

        void Screen()
        {
            // Objects come in hierarchy order, with one line per recognised component, so a button
            // with an Image prints both an Image line and a Button line.
            foreach (GameObject go in VisibleUi()) {
                string n = go.name;
                Text text = go.GetComponent<Text>();
                if (text != null) output.WriteLine("Text " + n + " " + Quote(text.text));
                Image image = go.GetComponent<Image>();
                if (image != null) {
                    RectTransform r = go.GetComponent<RectTransform>();
                    string rect = r == null ? string.Empty
                        : " pos=(" + F(r.localPosition.x, 0) + ", " + F(r.localPosition.y, 0) + ") size=(" + F(r.sizeDelta.x, 1) + ", " + F(r.sizeDelta.y, 1) + ")";
                    output.WriteLine("Image " + n + " sprite=" + (image.sprite == null ? "none" : image.sprite.name) + " color=" + C(image.color)
                        + " fill=" + F(image.fillAmount, 2) + rect);
                }
                Button button = go.GetComponent<Button>();
                if (button != null) output.WriteLine("Button " + n + (button.interactable ? string.Empty : " disabled"));
                Toggle toggle = go.GetComponent<Toggle>();
                if (toggle != null) output.WriteLine("Toggle " + n + (toggle.isOn ? " on" : " off"));
                Slider slider = go.GetComponent<Slider>();
                if (slider != null) output.WriteLine("Slider " + n + " " + F(slider.value, 2));
                InputField field = go.GetComponent<InputField>();
                if (field != null) output.WriteLine("InputField " + n + " " + Quote(field.text));
            }
            // Immediate-mode GUI entries are printed after all UI objects.
            foreach (string drawn in GUI.Drawn) output.WriteLine("GUI " + drawn);
        }

        void Objects(string filter)
        {
            Camera cam = Camera.main;
            int count = 0;
            foreach (GameObject go in SceneObjects()) {
                // An empty filter matches every name. Inactive objects and anything under a Canvas
                // are left out, because UI belongs to `screen`.
                if (!go.activeInHierarchy || !go.name.Contains(filter) || UnderCanvas(go)) continue;
                Vector3 p = go.transform.position;
                string screen = "none";
                if (cam != null) {
                    // Only the screen x and y are printed; the depth is dropped, and without a
                    // main camera the position shows as `none`.
                    Vector3 s = cam.WorldToScreenPoint(p);
                    screen = "(" + F(s.x, 0) + ", " + F(s.y, 0) + ")";
                }
                output.WriteLine(go.name + " world=(" + F(p.x, 1) + ", " + F(p.y, 1) + ", " + F(p.z, 1) + ") screen=" + screen + Look(go));
                count++;
            }
            if (count == 0) output.WriteLine("no objects \"" + filter + "\"");
        }

        // What the object's own renderers' materials hold (floats, colours) and its particle systems'
        // emission: the values the game sets to fade, dissolve, tint and drain.
        static string Look(GameObject go)
        {
            // Stays empty for objects with no renderer material and no particle system, so their
            // line ends after the screen position.
            string look = string.Empty;
            foreach (Renderer r in go.GetComponents<Renderer>()) {
                Material m = r.sharedMaterial;
                if (m == null) continue;
                // Reads the shared material, so every renderer using that material shows the same
                // values. Vector properties are printed through GetColor as RGBA.
                foreach (string n in m.GetPropertyNames(MaterialPropertyType.Float)) look += " " + n + "=" + F(m.GetFloat(n), 2);
                foreach (string n in m.GetPropertyNames(MaterialPropertyType.Vector)) look += " " + n + "=" + C(m.GetColor(n));
            }
            foreach (ParticleSystem ps in go.GetComponents<ParticleSystem>()) {
                look += " emission=" + (ps.enableEmission ? "on" : "off") + " rate=" + F(ps.emissionRate, 1);
            }
            return look;
        }

        static IEnumerable<GameObject> SceneObjects()
        {
            // Distinct guards against the engine listing one object more than once.
            return Engine.SceneObjects().Distinct();
        }

        static bool UnderCanvas(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent) {
                if (t.GetComponent<Canvas>() != null) return true;
            }
            return false;
        }

        static string Quote(string s)
        {
            // Backslashes are escaped first so the backslashes added for newlines and quotes are
            // not doubled again: a"b plus a newline becomes "a\"b\n". A null string prints as "".
            return "\"" + (s ?? string.Empty).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\"";
        }

        static string F(float v, int decimals)
        {
            // The invariant culture keeps a dot as the decimal separator on any locale: F(0.5f, 2)
            // gives 0.50.
            return v.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }

        static string C(Color c)
        {
            // Three decimals per channel, e.g. opaque white is RGBA(1.000, 1.000, 1.000, 1.000).
            return "RGBA(" + F(c.r, 3) + ", " + F(c.g, 3) + ", " + F(c.b, 3) + ", " + F(c.a, 3) + ")";
        }

        // ---- Parsing ----------------------------------------------------------------------------

        static int ParseInt(string s, string usage)
        {
            // The whole string must be an integer, so `frames 3x` fails. The usage text reaches
            // output through the FormatException handler in Execute.
            if (!int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v)) throw new FormatException("usage: " + usage);
            return v;
        }

        static float ParseFloat(string s, string usage)
        {
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) throw new FormatException("usage: " + usage);
            return v;
        }

        static KeyCode ParseKey(string s)
        {
            // Enum.TryParse also accepts numbers and comma lists, so the extra checks refuse `32`,
            // `A,B` and undefined values while still matching names without regard to case:
            // `space` gives Space. An empty string fails TryParse before s[0] is read.
            if (!Enum.TryParse(s, true, out KeyCode k) || !Enum.IsDefined(k) || s.Any(c => !char.IsLetterOrDigit(c)) || char.IsDigit(s[0]))
                throw new FormatException("unknown key \"" + s + "\"");
            return k;
        }
    }
}
