/*
 * Plays a two-part audio sequence for a tracked coloring card: a shared "ColoringCard/start" clip
 * on channel 2, then the card's own clip on channel 3. Starting the sequence stops both channels,
 * plays the start clip and begins polling every 0.1 s. Each poll starts the card clip only when
 * both channels are idle. Stopping cancels the poll and stops channel 3.
 */
using UnityEngine;

public class ColoringCardSoundControl : MonoBehaviour{
    private string trackingName;

    /// <summary>
    /// 播放开始处的音效信息
    /// </summary>
    public void PlayCurrentCardStartMusic(string trackingName)
    {
        this.trackingName = trackingName;
        PlayFirstStartMusic();
        // The poll keeps running until StopCurrentCardStartMusic cancels it. Each time the card
        // clip ends and both channels fall silent, it starts again, so the card clip repeats for
        // as long as the card stays tracked.
        InvokeRepeating("PlaySecondMusic", 0.1f, 0.1f);
    }

    public void PlaySecondMusic()
    {
        if (!IsPlayingStart(2) && !IsPlayingStart(3))
        {
            // The setting is read under ShareObject.trackingLastName, not under the trackingName
            // field. PlayerPrefs.GetInt returns 0 for a missing key, so an unset key takes the 1f
            // branch.
            int soundSetting = PlayerPrefs.GetInt(ShareObject.trackingLastName);
            if (soundSetting == 1)
            {
                SoundManager.instance.PlayMusic("ColoringCard/" + trackingName, 
                    3, false, 0.2f);
            }
            else
            {
                SoundManager.instance.PlayMusic("ColoringCard/" + trackingName, 
                    3, false, 1f);
            }
        }
    }

    public void PlayFirstStartMusic()
    {
        // Clearing both channels first keeps an earlier card's clips from overlapping this one. It
        // also makes the poll wait for the new start clip.
        if (SoundManager.instance.IsPlayingOnChannel(2))
        {
            SoundManager.instance.StopMusicByChannel(2);
        }
        if (SoundManager.instance.IsPlayingOnChannel(3))
        {
            SoundManager.instance.StopMusicByChannel(3);
        }
        int soundSetting = PlayerPrefs.GetInt(ShareObject.trackingLastName);
        if (soundSetting == 1)
        {
            SoundManager.instance.PlayMusic("ColoringCard/start", 
                2, false, 0.2f);
        }
        else
        {
            SoundManager.instance.PlayMusic("ColoringCard/start", 
                2, false, 1f);
        }
    }

    public bool IsPlayingStart(int channel)
    {
        return SoundManager.instance.IsPlayingOnChannel(channel);
    }

    /// <summary>
    /// 停止开始处的音效播放
    /// </summary>
    public void StopCurrentCardStartMusic()
    {
        // Only channel 3 is stopped, so a start clip still playing on channel 2 runs to its end.
        CancelInvoke("PlaySecondMusic");
        if(SoundManager.instance.IsPlayingOnChannel(3)){
            SoundManager.instance.StopMusicByChannel(3);
        }
    }
}
