/*
 * Chooses the background music and the sound effects. The device plays nothing here, so the
 * manager keeps what is playing: the current and the last background, and the last effect. The
 * music and sound switches are kept in PlayerPrefs; a switched-off kind is not played.
 */
using UnityEngine;

public enum BgName
{
    AudioBg_Main = 0,
    AudioBg_Map,
    AudioBg_Sect,
    AudioBg_Battle,
}

public class AudioMgr : MonoBehaviour
{
    public static AudioMgr Instance { get; private set; }

    public BgName CurBg { get; private set; }
    public BgName LastBg { get; private set; }
    public AudioName LastAudio { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public bool IsMusic
    {
        get { return PlayerPrefs.GetInt("IsMusic", 1) == 1; }
        set { PlayerPrefs.SetInt("IsMusic", value ? 1 : 0); }
    }

    public bool IsAudio
    {
        get { return PlayerPrefs.GetInt("IsAudio", 1) == 1; }
        set { PlayerPrefs.SetInt("IsAudio", value ? 1 : 0); }
    }

    public void SwitchBgAudio(BgName bg)
    {
        if (bg == CurBg)
        {
            return;
        }
        LastBg = CurBg;
        CurBg = bg;
        TDebug.LogFormat("bg {0} (music {1})", bg, IsMusic);
    }

    public void RePlayLastBgAudio()
    {
        SwitchBgAudio(LastBg);
    }

    /// <summary>A short effect, such as a click.</summary>
    public void PlayeAudio(AudioName audio)
    {
        if (IsAudio)
        {
            LastAudio = audio;
        }
    }

    /// <summary>A long effect, such as a voice, played to its end.</summary>
    public void PlayLongAudio(AudioName audio)
    {
        PlayeAudio(audio);
    }
}
