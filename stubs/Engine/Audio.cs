// Stand-in for the engine's audio, plain and recording: a source is playing for its clip's length;
// the mixer keeps the floats set on it.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioResource : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _floats = new();
        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value) => _floats.TryGetValue(name, out value);
        public override string ToString() => string.Join(", ", _floats);
    }
}

namespace UnityEngine
{
    using UnityEngine.Audio;

    public class AudioClip : AudioResource
    {
        public float length = 0.5f;
    }

    public class AudioSource : Behaviour
    {
        public AudioResource resource;
        float _endsAt = float.MinValue;
        public int playCount { get; private set; }

        public bool isPlaying => Time.time < _endsAt;

        public void Play()
        {
            _endsAt = Time.time + (resource is AudioClip clip ? clip.length : 0f);
            playCount++;
        }
    }
}
