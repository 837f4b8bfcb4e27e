using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Plays the login screen's intro video (streaming assets start02.mp4).
/// </summary>
public class VideoPlayerControl : MonoBehaviour
{
    public VideoPlayer videoPlayer;

    void Awake()
    {
        videoPlayer = gameObject.AddComponent<VideoPlayer>();
        videoPlayer.url = Application.streamingAssetsPath + "/start02.mp4";
        if (!videoPlayer.url.Contains("://")) videoPlayer.url = "file://" + videoPlayer.url;
        videoPlayer.isLooping = true;
    }

    public void SetVideoPlayerSoundVolume(float volume)
    {
        videoPlayer.SetDirectAudioVolume(0, volume);
    }

    public void BeginVideoPlayer()
    {
        videoPlayer.Play();
    }
}
