/*
 * Plays songs in order from one AudioSource, shared through a lazily found static instance. Each
 * started song schedules NextTrack after its remaining length, so the playlist advances by itself.
 */
using System;
using UnityEngine;

[Serializable]
public class RadioPlaylist : MonoBehaviour
{
    public AudioClip[] songs;
    /// <summary>
    /// -1 means the radio is off; IsOn tests only this.
    /// </summary>
    int songNo = -1;

    [NonSerialized]
    static RadioPlaylist m_Instance;

    static RadioPlaylist()
    {
    }

    public static RadioPlaylist Get()
    {
        // Found lazily in the scene; the instance is cleared in OnDestroy only when it is this
        // object.
        if (m_Instance == null)
			m_Instance = (RadioPlaylist) UnityEngine.Object.FindObjectOfType(typeof(RadioPlaylist));

        return m_Instance;
    }

    public virtual void OnDestroy()
    {
        if (m_Instance == this)
            m_Instance = null;
    }

    public virtual bool IsOn()
    {
        return songNo == -1 ? false : true;
    }

    public virtual float GetTime()
    {
        return audio.time;
    }

    public virtual void SetTime(float time)
    {
        audio.time = time;
    }

    public virtual int GetSongNo()
    {
        return songNo;
    }

    public virtual void NextTrack()
    {
        songNo += 1;
        PlaySongNo(songNo, true);
    }

    public virtual void ChangeStation(bool autoplay)
    {
        // Pending NextTrack calls are cancelled first so the old timer cannot skip the new song.
        CancelInvoke();
        songNo += 1;
        PlaySongNo(songNo, autoplay);
    }

    public virtual void PlaySongNo(int no, bool autoplay)
    {
        songNo = no;

        // Past the end, autoplay wraps to song 0; without autoplay the radio stops and songNo
        // returns to -1.
        if (songNo >= songs.Length)
            if (!autoplay)
            {
                audio.Stop();
                songNo = -1;
            }
            else
            {
                songNo = 0;
                audio.clip = songs[songNo];
                audio.Play();
                Invoke("NextTrack", songs[songNo].length);
            }
        else
        {
            audio.clip = songs[songNo];
            audio.time = 0f;
            audio.Play();
            Invoke("NextTrack", songs[songNo].length);
        }
    }

    public virtual void PlaySongNoFromSave(int no, bool autoplay, float time)
    {
        songNo = no;

        if (songNo >= songs.Length)
            if (!autoplay)
            {
                audio.Stop();
                songNo = -1;
            }
            else
            {
                songNo = 0;
                audio.clip = songs[songNo];
                audio.Play();
                Invoke("NextTrack", songs[songNo].length);
            }
        else
        {
            audio.clip = songs[songNo];
            audio.time = time;
            audio.Play();
            // Only the remaining time is scheduled: a 180-second song resumed at 60 advances after
            // 120 seconds.
            Invoke("NextTrack", songs[songNo].length - time);
        }
    }

    public virtual void Main() { }
}
