// Unity engine stand-in: the host's part. What Unity itself does around the scripts - start a fresh world in a
// scene, run frames, press and release the pointer, click UI, press keys, pause and resume, fire an animation's
// events, set the platform and the network - goes through this one class. The start program and the tests use it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        // What the stand-ins reported the game did ("scene: HomePage", "screen: ...", "sound: ...", "alert: ...").
        public static readonly List<string> Reports = new List<string>();
        // Errors and exceptions the game logged (Debug.LogError / LogException).
        public static readonly List<string> Errors = new List<string>();
        public static Action<string> OnReport;
        // Builders for scenes: run when the scene is loaded (engine scenes are not written here).
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool QuitRequested;
        // True while the pointer is pressed on a UI object (EventSystem.IsPointerOverGameObject).
        public static bool PointerOverUI;

        public static void Report(string line)
        {
            Reports.Add(line);
            OnReport?.Invoke(line);
        }

        public static string ActiveScene { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        // A fresh, empty world in the named scene: no objects, tweens, stored prefs, time or input from before.
        public static void NewWorld(string sceneName)
        {
            World.Reset();
            DG.Tweening.DOTween.EngineReset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Wipe();
            Resources.ClearCache();
            Reports.Clear();
            Errors.Clear();
            Scenes.Clear();
            QuitRequested = false;
            PointerOverUI = false;
            Application.s_platform = Application.DefaultPlatform();
            Application.s_online = true;
            AudioListener.volume = 1f;
            SceneManagement.SceneManager.SetActive(sceneName);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) World.Frame(FrameTime);
        }

        public static void Step(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime - 1e-3f));
            Frames(frames);
        }

        // ---- pointer: screen points, as a finger or the mouse gives them ----

        public static void PointerDown(Vector2 screen)
        {
            Input.s_mouse = screen;
            Input.s_held = true;
            Input.s_down = true;
            Frames(1);
        }

        public static void PointerMove(Vector2 screen, int frames = 1)
        {
            var from = (Vector2)Input.s_mouse;
            for (int i = 1; i <= frames; i++)
            {
                Input.s_mouse = Vector2.Lerp(from, screen, i / (float)frames);
                Frames(1);
            }
        }

        public static void PointerUp()
        {
            Input.s_held = false;
            Input.s_up = true;
            Frames(1);
        }

        public static void Tap(Vector2 screen) { PointerDown(screen); PointerUp(); }

        // The screen point over a world point, through the main camera.
        public static Vector2 ScreenOf(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

        public static void TapWorld(Vector3 world) { Tap(ScreenOf(world)); }

        // Presses at one world point, drags to another over some frames, and releases.
        public static void DragWorld(Vector3 from, Vector3 to, int frames = 10)
        {
            PointerDown(ScreenOf(from));
            PointerMove(ScreenOf(to), frames);
            PointerUp();
        }

        // A click on a UI object, as the event system delivers it: down, up and click handlers, then a frame.
        public static void Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) throw new InvalidOperationException("Can't click " + (target == null ? "null" : target.name) + ": not active");
            PointerOverUI = true;
            var data = new PointerEventData(EventSystem.current);
            foreach (var h in target.GetComponents<IPointerDownHandler>().ToArray()) if (Enabled(h)) h.OnPointerDown(data);
            foreach (var h in target.GetComponents<IPointerUpHandler>().ToArray()) if (Enabled(h)) h.OnPointerUp(data);
            foreach (var h in target.GetComponents<IPointerClickHandler>().ToArray()) if (Enabled(h)) h.OnPointerClick(data);
            Frames(1);
            PointerOverUI = false;
        }

        public static void Click(Component target) { Click(target.gameObject); }

        static bool Enabled(object handler) { return !(handler is Behaviour b) || b.isActiveAndEnabled; }

        public static void PressKey(KeyCode key)
        {
            Input.s_keysDown.Add(key);
            Frames(1);
        }

        // ---- application ----

        public static void Pause(bool paused)
        {
            foreach (var mb in World.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.LiveComponents()).OfType<MonoBehaviour>().ToArray())
            {
                World.CallMessage(mb, "OnApplicationPause", paused);
            }
            Frames(1);
        }

        // An event at the end of an animation clip: the Animator's object gets the named message.
        public static void AnimationEvent(GameObject animated, string function, object arg = null)
        {
            animated.SendMessage(function, arg, SendMessageOptions.RequireReceiver);
        }

        public static void SetPlatform(RuntimePlatform platform) { Application.s_platform = platform; }

        public static void SetNetwork(bool online) { Application.s_online = online; }
    }
}
