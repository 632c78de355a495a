// Stand-in for Unity (UnityEngine.SceneManagement, UnityEngine.UI, UnityEngine.EventSystems, TMPro):
// scene loads, buttons, images, the event system's selection and texts. Values are kept, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame; each call is one load, in the order of the calls.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            EngineHost.pendingScenes.Add(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.sceneName };
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1f;
    }

    /// <summary>
    /// A click calls the listeners only while the button is live and interactable (see EngineHost.Click).
    /// </summary>
    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke() => listeners.ForEach(l => l());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }
}
