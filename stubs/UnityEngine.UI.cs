// Stand-in for Unity's UI, EventSystems and SceneManagement, not the real ones.
using System;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class Text : MonoBehaviour { public string text; }

    public class Button : MonoBehaviour { public Action onClick; }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        /// <summary>
        /// Here only a frame given a button click counts as over UI.
        /// </summary>
        public bool IsPointerOverGameObject() => Player.overUI;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.loading = sceneName;
    }
}
