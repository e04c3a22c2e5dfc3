// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Nothing is heard: a clip has a length, and a source plays it on the game clock.

namespace UnityEngine
{
    /// <summary>Sound data: a name and a length (seconds = samples / frequency).</summary>
    public sealed partial class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    /// <summary>The audio clock (seconds): the game clock here.</summary>
    public static partial class AudioSettings
    {
        public static double dspTime { get { return Time.unscaledTime; } }
    }

    /// <summary>
    /// Plays its clip on the audio clock: a source is playing from Play (after its delay) until the
    /// clip's length, scaled by pitch, has run, unless it loops; Pause holds the position.
    /// </summary>
    public sealed partial class AudioSource : Behaviour
    {
        private double m_StartDsp = -1;
        private double m_StopDsp = double.MaxValue;
        private float m_PausedTime = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        private float Speed { get { return Mathf.Abs(pitch) > 0f ? Mathf.Abs(pitch) : 0f; } }

        /// <summary>Seconds of the clip played.</summary>
        public float time
        {
            get
            {
                if (m_PausedTime >= 0f) return m_PausedTime;
                if (m_StartDsp < 0 || AudioSettings.dspTime < m_StartDsp) return 0f;
                float played = (float)(System.Math.Min(AudioSettings.dspTime, m_StopDsp) - m_StartDsp) * Speed;
                float length = clip != null ? clip.length : 0f;
                return loop && length > 0f ? played % length : Mathf.Min(played, length);
            }
            set
            {
                if (m_PausedTime >= 0f) { m_PausedTime = value; return; }
                if (m_StartDsp >= 0) m_StartDsp = AudioSettings.dspTime - (Speed > 0f ? value / Speed : 0f);
            }
        }

        public bool isPlaying
        {
            get
            {
                if (clip == null || m_StartDsp < 0 || m_PausedTime >= 0f) return false;
                double now = AudioSettings.dspTime;
                if (now < m_StartDsp || now >= m_StopDsp) return false;
                return loop || (now - m_StartDsp) * Speed < clip.length;
            }
        }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void PlayDelayed(float delay) { PlayScheduled(AudioSettings.dspTime + delay); }

        public void PlayScheduled(double time)
        {
            m_StartDsp = time;
            m_StopDsp = double.MaxValue;
            m_PausedTime = -1f;
        }

        public void SetScheduledEndTime(double time) { m_StopDsp = time; }

        public void Stop()
        {
            m_StartDsp = -1;
            m_PausedTime = -1f;
        }

        public void Pause()
        {
            if (isPlaying) m_PausedTime = time;
        }

        public void UnPause()
        {
            if (m_PausedTime < 0f) return;
            float resumeAt = m_PausedTime;
            m_PausedTime = -1f;
            m_StartDsp = AudioSettings.dspTime - (Speed > 0f ? resumeAt / Speed : 0f);
        }
    }
}
