/*
 * Plays background music on two AudioSources used in turn, plus one source for sound effects. Each
 * new track goes to the source numbered by nextBGMplayer, which then flips between 1 and 2, so a
 * fade-out on the old source can overlap the fade-in on the new one. Fades run as coroutines that
 * step the volume in tenths of GameManager.Instance.BGM_VOLUME/100. A finished fade-out raises a
 * flag that Update turns into a Stop and a cleared clip, and Update also sends a playing source
 * back to the shared loop start once it passes the loop end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NovelGame
{
    public class SoundManager : MonoBehaviour
    {
        public AudioSource bgmAudioSource1;
        public AudioSource bgmAudioSource2;

        [SerializeField]
        AudioSource seAudioSource;

        /// <summary>
        /// Raised by fadeOut for the source named "BGM1" and consumed by the next Update;
        /// FLAG_FadeOutFinish2 does the same for "BGM2".
        /// </summary>
        bool FLAG_FadeOutFinish1 = false;

        bool FLAG_FadeOutFinish2 = false;

        /// <summary>
        /// Loop window in seconds, shared by both sources and overwritten by each PlayBgm or
        /// ChangeBgm.
        /// </summary>
        float loopStartTime;
        float loopEndTime;       

        /// <summary>
        /// Space-joined record of the last request: path, loop start, loop end, fade-in time and
        /// start position. UnPauseBgm reuses only the text before the first space.
        /// </summary>
        public string bgmNow;

        public int currentBGMplayer;

        public int nextBGMplayer;

        public float BgmVolume1 { get => bgmAudioSource1.volume; set => bgmAudioSource1.volume = Mathf.Clamp01(value); }
        public float BgmVolume2 { get => bgmAudioSource2.volume; set => bgmAudioSource2.volume = Mathf.Clamp01(value); }
        public float SeVolume { get => seAudioSource.volume; set => seAudioSource.volume = Mathf.Clamp01(value); }

        void Awake()
        {
            
            currentBGMplayer = 2;
            nextBGMplayer = 1;
        }

        public void Update()
        {
            if(bgmAudioSource1.isPlaying)
            {
                BGMLoop(bgmAudioSource1, loopStartTime, loopEndTime);
            }

            if(bgmAudioSource2.isPlaying)
            {
                BGMLoop(bgmAudioSource2, loopStartTime, loopEndTime);
            }

            // UnPauseBgm reads a cleared clip as nothing loaded, which is what lets it restart the
            // track from bgmNow.
            if(FLAG_FadeOutFinish1)
            {
                FLAG_FadeOutFinish1 = false;

                bgmAudioSource1.Stop();
                bgmAudioSource1.clip = null;
            }

            if(FLAG_FadeOutFinish2)
            {
                FLAG_FadeOutFinish2 = false;

                bgmAudioSource2.Stop();
                bgmAudioSource2.clip = null;
            }



        }

        public void BGMLoop(AudioSource bgmAudioSource, float loopStartTime, float loopEndTime)
        {
            // Example: with a window of 5 to 60, a source at 60.02 s is set back to 5.
            if(bgmAudioSource.time > loopEndTime)
            {
                bgmAudioSource.time =  loopStartTime;
            }

        }

        public void PlayBgm(string bgmLink, float StartTime, float EndTime, float fadeinTime, float DebugTime)
        {   
            bgmNow = bgmLink + " "  + StartTime.ToString() + " " + EndTime.ToString() + " " + fadeinTime.ToString() + " " + DebugTime.ToString();

            loopStartTime = StartTime;

            loopEndTime = EndTime;

            AudioClip bgmClip =  Resources.Load<AudioClip>(bgmLink);

            // Only 1 and 2 are flipped; any other value stays as it is, and the switch below then
            // starts nothing.
            currentBGMplayer = nextBGMplayer;

            if(nextBGMplayer == 1)
                nextBGMplayer = 2;

            else if(nextBGMplayer == 2)
                nextBGMplayer = 1;

            switch(currentBGMplayer)
            {
                case 1:
                    bgmAudioSource1.clip = bgmClip;
                    bgmAudioSource1.time = DebugTime;
                    // A fade time of exactly 0 sets the full volume at once; any other value
                    // starts silent and lets fadeIn raise it.
                    if(fadeinTime == 0)
                    {
                        bgmAudioSource1.volume = GameManager.Instance.BGM_VOLUME/100f;
                        bgmAudioSource1.Play();
                    }

                    else
                    {
                        bgmAudioSource1.volume = 0;
                        bgmAudioSource1.Play();
                        StartCoroutine(fadeIn(bgmAudioSource1, fadeinTime));
                    }
                    
                    break;

                case 2:
                    bgmAudioSource2.clip = bgmClip;
                    bgmAudioSource2.time = DebugTime;
                    
                    if(fadeinTime == 0)
                    {
                        bgmAudioSource2.volume = GameManager.Instance.BGM_VOLUME/100f;
                        bgmAudioSource2.Play();
                    }
                    else
                    {
                        bgmAudioSource2.volume = 0;
                        bgmAudioSource2.Play();
                        StartCoroutine(fadeIn(bgmAudioSource2, fadeinTime));
                    }
                    
                    break;
                
            }

            Debug.Log("6:" +  BgmVolume1.ToString() + ","+ BgmVolume2.ToString());


        }


        /// <summary>
        /// Crossfade: the new track takes the source not used last while the other source fades
        /// out. Unlike PlayBgm there is no instant path, so fadeIn runs even when fadeinTime is 0.
        /// </summary>
        public void ChangeBgm(string bgmLink, float fadeoutTime, float fadeinTime, float StartTime, float EndTime, float DebugTime)
        {   
            
              bgmNow = bgmLink + " "  + StartTime.ToString() + " " + EndTime.ToString()  + " "+ fadeinTime.ToString() + " " + DebugTime.ToString();

              loopStartTime = StartTime;

              loopEndTime = EndTime;

            AudioClip bgmClip =  Resources.Load<AudioClip>(bgmLink);

            currentBGMplayer = nextBGMplayer;

            if(nextBGMplayer == 1)
                nextBGMplayer = 2;

            else if(nextBGMplayer == 2)
                nextBGMplayer = 1;

            switch(currentBGMplayer)
            {
                case 1:

                    StartCoroutine(fadeOut(bgmAudioSource2, fadeoutTime));

                    bgmAudioSource1.clip = bgmClip;
                    bgmAudioSource1.volume = 0;
                    bgmAudioSource1.time = DebugTime;
                    bgmAudioSource1.Play();
                    StartCoroutine(fadeIn(bgmAudioSource1, fadeinTime));
                    break;

                case 2:

                    StartCoroutine(fadeOut(bgmAudioSource1, fadeoutTime));

                    bgmAudioSource2.clip = bgmClip;
                    bgmAudioSource2.volume = 0;
                    bgmAudioSource2.time = DebugTime;
                    bgmAudioSource2.Play();
                    StartCoroutine(fadeIn(bgmAudioSource2, fadeinTime));
                    break;
                

            }
            
        }


        /// <summary>
        /// Fades only one source, checking bgmAudioSource1 first, and points nextBGMplayer at the
        /// other so a following PlayBgm does not land on the fading source. If neither source is
        /// playing, nextBGMplayer keeps its value and nothing fades.
        /// </summary>
        public void StopBgm(float fadeoutTime)
        {
            bgmNow = "";

            currentBGMplayer = nextBGMplayer;

            if(bgmAudioSource1.isPlaying)
                nextBGMplayer = 2;

            else if(bgmAudioSource2.isPlaying)
                nextBGMplayer = 1;

            if(bgmAudioSource1.isPlaying)
            {
                StartCoroutine(fadeOut(bgmAudioSource1, fadeoutTime));
                return;
            }
            
            if(bgmAudioSource2.isPlaying)
            {
                StartCoroutine(fadeOut(bgmAudioSource2, fadeoutTime));
                return;
            }


        }


        public void PauseBgm()
        {
            if(bgmAudioSource1.isPlaying)
                bgmAudioSource1.Pause();

            else if(bgmAudioSource2.isPlaying)
                bgmAudioSource2.Pause();
        }

        /// <summary>
        /// A non-null clip marks a paused or still loaded source, because Update clears clips after
        /// a finished fade-out. When both clips are cleared, the path from bgmNow and the stored
        /// loop window restart the track from 0 with no fade.
        /// </summary>
        public void UnPauseBgm()
        {
            if(bgmAudioSource1.clip!=null)
                bgmAudioSource1.UnPause();

            else if(bgmAudioSource2.clip!=null)
                bgmAudioSource2.UnPause();

            else if(bgmAudioSource1.clip==null && bgmAudioSource2.clip==null)
            {
                string[] bgmNow_Element = bgmNow.Split(" ");
                PlayBgm(bgmNow_Element[0], loopStartTime, loopEndTime, 0, 0);
            }

        }


        public void SEPlay(string seLink)
        {
            AudioClip seClip = Resources.Load<AudioClip>(seLink);

            // The clip is assigned before the null check, so a path Resources.Load cannot find
            // leaves the effect source with no clip and plays nothing.
            seAudioSource.clip = seClip;

            if(seClip==null)
                return;

            seAudioSource.Play();
        }


        /// <summary>
        /// Ten steps each add a tenth of the target volume, the first at once and the rest
        /// fadeinTime/10 apart. Example: BGM_VOLUME 80 and fadeinTime 2 add 0.08 every 0.2 s and
        /// reach 0.8 at 1.8 s.
        /// </summary>
        IEnumerator fadeIn(AudioSource bgmAudioSource, float fadeinTime)
        {
            for(int i = 0; i < 10; i++)
            {
                bgmAudioSource.volume += 0.1f * (GameManager.Instance.BGM_VOLUME/100f);

                yield return new WaitForSeconds(fadeinTime/10);
            }

        }

        /// <summary>
        /// Eleven steps each subtract a tenth of the target volume and then wait fadeoutTime/10, so
        /// a fade takes 1.1 × fadeoutTime, about 1.1 s for a fadeoutTime of 1. The flag is raised
        /// only after the eleventh wait and is chosen by the source's GameObject name; a source
        /// with any other name gets no flag and is not stopped by Update.
        /// </summary>
        IEnumerator fadeOut(AudioSource bgmAudioSource, float fadeoutTime)
        {
            AudioClip fadingClip = bgmAudioSource.clip;

            for(int i = 0; i < 11; i++)
            {
                bgmAudioSource.volume -= 0.1f * (GameManager.Instance.BGM_VOLUME/100f);

                yield return new WaitForSeconds(fadeoutTime/10);

                //フェードアウト中に次の曲で使い直されたら、その曲には手を出さない
                if(bgmAudioSource.clip != fadingClip)
                    yield break;

                if(i == 10)
                {
                    if(bgmAudioSource.name == "BGM1")
                    {
                        FLAG_FadeOutFinish1 = true;
                    }

                    else if(bgmAudioSource.name == "BGM2")
                    {
                        FLAG_FadeOutFinish2 = true;
                    }
                }

            }
        }

    }
}
