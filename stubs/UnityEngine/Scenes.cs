// Stand-in for the Unity engine: SceneManager (no scene files: loading a scene clears the non-kept roots) and the small namespaces the game's using lines name.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        static Scene s_active = new Scene { name = "Start", buildIndex = 0 };
        static AsyncOperation s_pendingOp;
        static Scene s_pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static Scene GetActiveScene() => s_active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(new Scene { name = sceneName, buildIndex = -1 });
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex });
        static void Queue(Scene s) { s_pending = s; s_pendingOp = new AsyncOperation(); }

        /// <summary>At the start of a frame: a queued load destroys the roots not kept, then raises sceneLoaded.</summary>
        internal static void Process()
        {
            if (s_pendingOp == null) return;
            var op = s_pendingOp; var scene = s_pending; s_pendingOp = null;
            foreach (var r in Engine.Roots.ToList()) if (!r.m_dontDestroy) Engine.DestroyNow(r);
            var old = s_active;
            s_active = scene;
            sceneUnloaded?.Invoke(old);
            op.Complete();
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
        internal static void Clear() { s_active = new Scene { name = "Start", buildIndex = 0 }; s_pendingOp = null; }
    }
}

namespace UnityEngine.UI { /// <summary>UGUI base class (the game's using line only).</summary>
    public abstract class Graphic : Behaviour { } }
namespace UnityEngine.EventSystems { public interface IEventSystemHandler { } }
namespace UnityEngine.U2D { public class SpriteAtlas : Object { } }
namespace UnityEngine.AI { public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 } }
namespace UnityEngine.Video
{
    /// <summary>Plays nothing: a clip or URL that is set counts as playing after Play().</summary>
    public class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPrepared => !string.IsNullOrEmpty(url);
        public void Play() => isPlaying = isPrepared;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public void SetDirectAudioVolume(ushort track, float volume) { }
    }
}
