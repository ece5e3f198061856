// A stand-in for Unity (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement) and TextMesh Pro (TMPro),
// not the real ones: there is no renderer or sound device, so text, image, sound and animation only keep their state.
using UnityEngine;

namespace UnityEngine {

    public class TextAsset : Object {

        public TextAsset(string text) {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class AudioSource : Behaviour {

        public int timesPlayed { get; private set; }

        public void Play() {
            timesPlayed++;
        }
    }

    public class Animation : Behaviour {

        public int timesPlayed { get; private set; }

        public void Play() {
            timesPlayed++;
        }

        // with no renderer, nothing is left playing to stop
        public void Stop() {
        }
    }
}

namespace UnityEngine.UI {

    public class Image : Behaviour {
    }

    public static class LayoutRebuilder {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) {
        }
    }
}

namespace UnityEngine.SceneManagement {

    // the scene is loaded at the next frame, from the builder that the host added for it
    public static class SceneManager {
        public static void LoadScene(int sceneBuildIndex) {
            Host.sceneToLoad = sceneBuildIndex;
        }
    }
}

namespace TMPro {

    public class TMP_Text : Behaviour {
        public string text { get; set; }
    }
}
