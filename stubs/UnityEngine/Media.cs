// Stand-in for Unity's sound and movie players (UnityEngine, UnityEngine.Video). Nothing is decoded:
// a clip lasts a short fixed time, and a looping source plays on until it is stopped.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public const float ClipLength = 1f;
        float level = 1;
        bool paused;
        public AudioClip clip { get; set; }
        public float volume { get => level; set => level = Mathf.Clamp01(value); }
        public float time { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            paused = false;
        }

        public void Stop()
        {
            isPlaying = paused = false;
            time = 0;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }

        internal override void Tick(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime;
            if (!loop && time >= ClipLength) Stop();
        }
    }

    public class RenderTexture : Object
    {
        public void Release()
        {
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
    }

    public enum VideoAudioOutputMode
    {
        AudioSource,
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        float played;
        public VideoClip clip { get; set; }
        public RenderTexture targetTexture { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public bool isPlaying { get; private set; }
        public event EventHandler loopPointReached;

        /// <summary>
        /// Both audio track calls do nothing here, so a movie's sound never reaches the given
        /// source; in Unity that source plays the movie's track.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public void Play()
        {
            isPlaying = clip != null;
            played = 0;
        }

        public void Stop()
        {
            isPlaying = false;
            played = 0;
        }

        // The clip ends after a fixed second, and starts again until it is stopped.
        internal override void Tick(float deltaTime)
        {
            if (!isPlaying || (played += deltaTime) < AudioSource.ClipLength) return;
            played = 0;
            loopPointReached?.Invoke(this);
        }
    }
}
