// Stand-in for the Unity engine, which is not rebuilt here: sound, art, animation and UI, with
// no art and no output. Clips, sprites, textures and skins are blank named placeholders; the
// components keep what they were asked to do, for the host to read.
namespace UnityEngine
{
    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class GUISkin : Object { }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public float volume = 1;
        public AudioClip clip;
        public bool isPlaying;
        public readonly List<AudioClip> played = new();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
        public void Play() { played.Add(clip); isPlaying = true; }
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new();
        public void SetInteger(string name, int value) => values[name] = value;
        public void SetBool(string name, bool value) => values[name] = value;
        public int GetInteger(string name) => (int)values.GetValueOrDefault(name, 0);
        public bool GetBool(string name) => (bool)values.GetValueOrDefault(name, false);
    }

    public static class GUI
    {
        public static GUISkin skin;
        //this frame's draws
        public static readonly List<(Rect rect, Texture2D image)> draws = new();
        public static void DrawTexture(Rect position, Texture2D image) => draws.Add((position, image));
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public Sprite sprite; }
    public class RawImage : Behaviour { }
    public class Button : Behaviour { }
}
