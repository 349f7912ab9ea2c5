// The stand-in engine's own control surface, for the host and tests only (not Unity API):
// the frame loop, message dispatch, scenes, simulated input and clicks, and a world reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            public readonly string method; public float time; public readonly float repeat;
            public Invocation(string method, float time, float repeat) { this.method = method; this.time = time; this.repeat = repeat; }
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<MonoBehaviour> tracked = new HashSet<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static string activeScene = "";
        static string pendingScene;
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        internal static event Action Updating;
        internal static event Action Resetting;

        /// Exceptions thrown by scripts, caught and logged as Unity does.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static IEnumerable<GameObject> Objects { get { return objects.ToArray().Where(g => !g.destroyed && g.InScene); } }
        public static IEnumerable<GameObject> Roots { get { return Objects.Where(g => g.transform.parent == null); } }

        internal static void Register(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                if (!objects.Contains(t.gameObject)) objects.Add(t.gameObject);
        }
        internal static void Track(MonoBehaviour mb) { tracked.Add(mb); }

        internal static object NewInstance(Type type) { return Activator.CreateInstance(type, true); }

        internal static void InitSerialized(object obj)
        {
            if (obj.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo f in Cloner.SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(string) || typeof(Object).IsAssignableFrom(t)) continue;
                else if (!t.IsAbstract) f.SetValue(obj, NewInstance(t));
            }
        }

        // ---- messages ----
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).LastOrDefault();
            return methodCache[key] = m;
        }

        internal static bool Send(object target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, args);
            return true;
        }
        internal static object CallByName(object target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called."); return null; }
            return Invoke(target, m, args);
        }
        static object Invoke(object target, MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] a = ps.Length == 0 ? null : ps.Select((p, i) => i < args.Length ? args[i] : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)).ToArray();
            try { return m.Invoke(target, a); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }
        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e); } }

        // ---- lifecycle ----
        internal static void Awaken(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake", new object[0]); }
            if (mb.enabledRaw && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnabled = true; Send(mb, "OnEnable", new object[0]); }
        }
        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in go.Tree(false).ToArray())
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && g.activeInHierarchy) Awaken(c);
        }
        internal static void Deactivate(GameObject go, bool keep = false)
        {
            foreach (GameObject g in go.Tree(false).ToArray())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable", new object[0]); }
                    foreach (Coroutine co in mb.coroutines.ToArray()) co.Stop();
                }
        }
        internal static void EnableChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            if (b.enabledRaw) Awaken(mb);
            else if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable", new object[0]); }
        }

        internal static void QueueDestroy(Object obj, float t) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        /// <summary>
        /// Acts at once, like Unity's DestroyImmediate; entries from QueueDestroy wait until
        /// DestroyDue finds them due, at the end of a Step or a Click.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                GameObject[] tree = go.Tree(true).ToArray();
                foreach (GameObject g in tree)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.awoken && !mb.destroyed) { mb.destroyed = true; Send(mb, "OnDestroy", new object[0]); mb.destroyed = false; }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) { mb.coroutines.Clear(); mb.invokes.Clear(); } }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParentRaw(null);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable", new object[0]); }
                    if (mb.awoken) Send(mb, "OnDestroy", new object[0]);
                    mb.coroutines.Clear(); mb.invokes.Clear();
                }
                if (c.go != null) c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject) Send(obj, "OnDestroy", new object[0]);
                obj.destroyed = true;
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.InScene || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- coroutines ----
        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; co.owner.coroutines.Remove(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.Stop(); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }
        static bool Ready(Coroutine co, string phase)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return phase == "end";
            if (w is WaitForFixedUpdate) return phase == "fixed";
            if (phase != "update") return false;
            if (w == null) return Time.frameCount > co.yieldFrame;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return Time.frameCount > co.yieldFrame;
        }
        static void RunCoroutines(string phase)
        {
            foreach (GameObject g in Objects.ToArray())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    foreach (Coroutine co in mb.coroutines.ToArray())
                        if (!co.done && !mb.destroyed && g.activeInHierarchy && Ready(co, phase)) Advance(co);
        }

        // ---- the frame ----
        static float fixedAccumulator;
        public static int Frame { get { return Time.frameCount; } }

        /// Runs one frame of dt seconds of real time.
        public static void Step(float dt = 1f / 30f)
        {
            if (pendingScene != null) LoadSceneNow(pendingScene);
            foreach (var op in pendingOps.ToArray()) { if (!op.allowSceneActivation) { op.held = true; continue; } pendingOps.Remove(op); op.Complete(); }
            Input.BeginFrame();
            Time.Advance(dt);

            MonoBehaviour[] live = Behaviours().ToArray();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Alive(mb)) { mb.started = true; Send(mb, "Start", new object[0]); }

            if (Time.timeScale > 0)
            {
                fixedAccumulator += Time.deltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) Send(mb, "FixedUpdate", new object[0]);
                    Time.inFixed = false;
                    Guard(Physics.Step);
                    RunCoroutines("fixed");
                }
            }

            foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) Send(mb, "Update", new object[0]);
            foreach (MonoBehaviour mb in tracked.ToArray()) RunInvokes(mb);
            RunCoroutines("update");
            if (Updating != null) Guard(Updating);
            Guard(AI.NavMeshAgent.StepAll);
            foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) Send(mb, "LateUpdate", new object[0]);
            // OnGUI runs once per GUI event: a pending button press, then the repaint.
            if (GUI.press != null) { OnGui(live); GUI.press = null; }
            OnGui(live);
            RunCoroutines("end");
            DestroyDue();
            Input.EndFrame();
        }
        static void DestroyDue()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= Time.time) { pendingDestroy.Remove(p); if (!p.Key.destroyed) DestroyNow(p.Key); }
        }
        static void OnGui(MonoBehaviour[] live)
        {
            GUI.drawn.Clear();
            foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) { GUI.owner = mb.go; Send(mb, "OnGUI", new object[0]); }
        }
        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabledRaw && mb.go != null && mb.go.activeInHierarchy; }
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject g in Objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.enabledRaw && !mb.destroyed && mb.awoken) yield return mb;
        }
        static void RunInvokes(MonoBehaviour mb)
        {
            if (mb.destroyed) { tracked.Remove(mb); return; }
            foreach (Invocation i in mb.invokes.ToArray())
            {
                if (i.time > Time.time || !mb.invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else mb.invokes.Remove(i);
                CallByName(mb, i.method, new object[0]);
            }
        }

        /// Runs frames until the given seconds of unscaled time have passed.
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        // ---- scenes ----
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }
        internal static void RequestScene(string name) { pendingScene = name; }
        /// Loads a registered scene at once: destroys what is not kept, then builds the scene and wakes it.
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (GameObject g in Roots.ToArray()) if (!g.keepOnLoad) DestroyNow(g);
            activeScene = name;
            Physics.ClearPairs();
            scenes[name]();
            SceneManagement.SceneManager.Loaded(name);
        }

        // ---- input and clicks ----
        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void HoldKey(KeyCode key, bool held) { Input.Hold(key, held); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void PressButton(string name) { Input.PressButton(name); }
        public static void HoldButton(string name, bool held) { Input.HoldButton(name, held); }
        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

        /// Clicks a UI object as a tap would: its pointer handlers, then its Button or Toggle. The tap ends the frame
        /// that last ran, so what it destroys is gone before the next one.
        public static bool Click(GameObject go)
        {
            // Only the components on go itself get the events, and no raycast is done; Unity's
            // event system sends each pointer event to the nearest object up the parent chain that
            // handles it.
            if (go == null || !go.activeInHierarchy) return false;
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pointerPress = go };
            bool handled = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && !b.enabled) continue;
                if (c is UI.Selectable s && !s.IsInteractable()) continue;
                if (c is IPointerDownHandler d) { Guard(() => d.OnPointerDown(data)); handled = true; }
                if (c is IPointerUpHandler u) { Guard(() => u.OnPointerUp(data)); handled = true; }
                if (c is IPointerClickHandler h) { Guard(() => h.OnPointerClick(data)); handled = true; }
                if (c is ISubmitHandler sh) { handled = true; }
            }
            DestroyDue();
            return handled;
        }

        /// Enters text in the object's InputField as a typist would, then ends the edit (onEndEdit).
        public static bool TypeText(GameObject go, string text)
        {
            UI.InputField field = go != null && go.activeInHierarchy ? go.GetComponent<UI.InputField>() : null;
            if (field == null || !field.enabled || !field.IsInteractable()) return false;
            field.text = text;
            Guard(() => field.onEndEdit.Invoke(field.text));
            return true;
        }

        /// What OnGUI drew on the object in the last pass: labels as "text", buttons as [text].
        public static IEnumerable<string> Gui(GameObject go) { return GUI.drawn.Where(d => d.owner == go).Select(d => d.button ? "[" + d.text + "]" : "\"" + d.text + "\""); }

        /// Presses the GUI button of the last pass whose text begins with text: it answers true in the next OnGUI pass.
        public static bool PressGui(string text)
        {
            GUI.press = GUI.drawn.Any(d => d.button && d.text.StartsWith(text)) ? text : null;
            return GUI.press != null;
        }

        /// Adds a walkable rectangle to the navigation mesh: corners min and max, the floor at min.y, an area index.
        public static void AddNavMeshRect(Vector3 min, Vector3 max, int area) { AI.NavMesh.AddRect(min, max, area); }

        /// Clears the world: objects, time, input, scenes' state, caches; the next PlayerPrefs read comes from GAME_DATA_DIR.
        public static void Reset()
        {
            // Objects are dropped without OnDisable or OnDestroy, whereas unloading a scene in
            // Unity sends both.
            foreach (GameObject g in objects.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); pendingDestroy.Clear(); tracked.Clear(); pendingOps.Clear(); Exceptions.Clear(); GUI.drawn.Clear();
            pendingScene = null; activeScene = ""; fixedAccumulator = 0;
            Time.ResetClock(); Input.ResetAll(); Physics.ClearPairs(); PlayerPrefs.Forget(); Resources.Forget();
            if (Resetting != null) Resetting();
        }
    }
}
