// Plain stand-in for Unity's UI texts and images and its scene loading (not Unity): see Unity.cs.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host builds the named scene.
        public static Action<string> build;

        public static void LoadScene(string name)
        {
            GameObject.all.RemoveAll(g => g.destroyed = !g.kept);
            build?.Invoke(name);
        }
    }
}
