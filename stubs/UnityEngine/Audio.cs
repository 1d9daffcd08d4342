// Stand-in for the engine (UnityEngine): its audio source and animation curve. No sound is made
// and no clip is needed: missing sound is a silent placeholder, with its volume, pitch and
// playing state kept.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public float pitch = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // Linear between the keys, held at the first and last key outside them.
        public float Evaluate(float time)
        {
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
