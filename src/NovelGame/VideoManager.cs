/*
 * Plays a video clip on the VideoPlayer of a registered screen object and routes its audio into
 * one of SoundManager's BGM sources. The source is the one numbered by nextBGMplayer, which is
 * then flipped so that later music uses the other source. In mode 0 the end of the clip calls
 * FinishPlayingVideo, which hides the screen and raises FLAG_VideoEnd for other code to poll.
 */
using UnityEngine;
using UnityEngine.Video;
using System.Collections.Generic;

namespace NovelGame
{
    public class VideoManager : MonoBehaviour 
    {
        [SerializeField]
        GameObject videoscreen_1stLayer;
        public VideoPlayer videoPlayer;
        /// <summary>
        /// Maps a screen key to its GameObject. Only "V1" is registered, so PlayVideo throws
        /// KeyNotFoundException for any other key.
        /// </summary>
        Dictionary<string, GameObject> _textToParentObject;

        public int mode;//0:Stop, 1:Loop
        public float stopTime;

        public bool FLAG_VideoEnd = false;     

        
        private void Awake()
        {
            _textToParentObject = new Dictionary<string, GameObject>();
            _textToParentObject.Add("V1", videoscreen_1stLayer );
            videoscreen_1stLayer.SetActive(false);

            FLAG_VideoEnd = false;
        }

       public void PlayVideo(string videoLink, string parentObjectName, int mode = 0, float stopTime = 0)
        {

            FLAG_VideoEnd = false;

            videoscreen_1stLayer.SetActive(true);

            VideoClip videoClip = Resources.Load<VideoClip>(videoLink);
            GameObject parentObject = _textToParentObject[parentObjectName];
            videoPlayer = parentObject.GetComponent<VideoPlayer>();

            // The player must have a targetTexture; releasing it frees the render texture's
            // hardware resources before the new clip plays.
            videoPlayer.targetTexture.Release();
            videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            videoPlayer.EnableAudioTrack(0, true);

            // Audio track 0 goes to the BGM source that is next in turn, set to the configured BGM
            // volume; currentBGMplayer is left unchanged.
            switch(GameManager.Instance.soundManager.nextBGMplayer)
            {
                case 1:
                GameManager.Instance.soundManager.nextBGMplayer = 2;
                videoPlayer.SetTargetAudioSource(0, GameManager.Instance.soundManager.bgmAudioSource1);
                GameManager.Instance.soundManager.bgmAudioSource1.volume = GameManager.Instance.BGM_VOLUME/100f;
                break;

                case 2:
                GameManager.Instance.soundManager.nextBGMplayer = 1;
                videoPlayer.SetTargetAudioSource(0, GameManager.Instance.soundManager.bgmAudioSource2);
                GameManager.Instance.soundManager.bgmAudioSource2.volume = GameManager.Instance.BGM_VOLUME/100f;
                break;
            }

            videoPlayer.clip = videoClip;
            videoPlayer.Play();

            if(mode == 0)
            {
                // Each subscription made on a mode-0 call is removed by the unsubscribe in
                // FinishPlayingVideo.
                videoPlayer.loopPointReached += FinishPlayingVideo;
            }
        }

        public void FinishPlayingVideo(VideoPlayer videoPlayer)
        {
            Debug.Log("FinishPlayingVideoはいる？？？");

            videoPlayer.loopPointReached -= FinishPlayingVideo;
            videoPlayer.Stop();
            videoPlayer.clip = null;
            videoscreen_1stLayer.SetActive(false);

            FLAG_VideoEnd = true;
        }
        
    }
}
