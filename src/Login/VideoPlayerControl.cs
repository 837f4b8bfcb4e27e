/*
 * Adds a looping video player in Awake, which plays the packaged intro video when BeginVideoPlayer
 * is called.
 */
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
        videoPlayer.url = PathConfig.Instance.GetAppDataURL("/start02.mp4");
        videoPlayer.isLooping = true;
    }

    public void SetVideoPlayerSoundVolume(float volume)
    {
        // Sets the volume of audio track 0 only.
        videoPlayer.SetDirectAudioVolume(0, volume);
    }

    public void BeginVideoPlayer()
    {
        videoPlayer.Play();
    }
}
