/*
 * Plays one song at a time, choosing the clip and the lyric table by the Song value's index. A
 * caller polls NextLyricReady, which turns true once the next line's time has passed since Play,
 * then takes that line with GetNextLyricData. Unlocks are saved per song index under
 * "UnlockedSong_<i>" in ZPlayerPrefs. Typed titles are matched to indices ignoring case and the
 * spaces around the input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Plays the unlocked songs on the terminal and hands out their lyrics on time
public class SongPlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so of several players the one woken last is the one reached here.
    /// </summary>
    public static SongPlayer player;

    public enum Song { YouAndI, ScaredOfYou, OurHappyEnding, Gone }

    // Titles as the player types them after "Play", in Song order
    private static string[] titles = { "You and I", "Scared of You", "Our Happy Ending", "Gone" };

    // The song files, in Song order
    [SerializeField] AudioClip[] songs;

    // Lyrics of each song (placeholder lines)
    private static LyricData[][] lyrics =
    {
        new LyricData[] { new LyricData(1f, "[You and I]", 0.05f), new LyricData(4f, "(verse)", 0.04f), new LyricData(9f, "(chorus)", 0.04f),
            new LyricData(14f, "CLEAR", 0f), new LyricData(15f, "(verse)", 0.04f), new LyricData(19f, "(chorus)", 0.04f) },
        new LyricData[] { new LyricData(1f, "[Scared of You]", 0.05f), new LyricData(4f, "(verse)", 0.04f), new LyricData(9f, "(chorus)", 0.04f),
            new LyricData(14f, "CLEAR", 0f), new LyricData(15f, "(verse)", 0.04f), new LyricData(19f, "(chorus)", 0.04f) },
        new LyricData[] { new LyricData(1f, "[Our Happy Ending]", 0.05f), new LyricData(4f, "(verse)", 0.04f), new LyricData(9f, "(chorus)", 0.04f),
            new LyricData(14f, "CLEAR", 0f), new LyricData(15f, "(verse)", 0.04f), new LyricData(19f, "(chorus)", 0.04f) },
        new LyricData[] { new LyricData(1f, "[Gone]", 0.05f), new LyricData(4f, "(verse)", 0.06f), new LyricData(10f, "(end)", 0.08f) }
    };

    private AudioSource source;
    private LyricData[] currentLyrics;
    private int nextLyric;
    private float startTime;
    private float endTime;
    private bool playing;

    void Awake()
    {
        player = this;
        source = GetComponent<AudioSource>();
    }

    public void Play(Song song)
    {
        currentLyrics = lyrics[(int)song];
        nextLyric = 0;
        source.clip = songs[(int)song];
        source.Play();
        startTime = Time.time;
        // The end comes from the clip length, so SongEnded turns true after that much time whether
        // or not the source is still sounding.
        endTime = startTime + source.clip.length;
        playing = true;
    }

    // Stopping a running song ends it at once, stopping an ended one leaves the player idle
    public void Stop()
    {
        source.Stop();
        // Setting endTime to now makes the next SongEnded true, so a poller sees the end before a
        // second Stop clears playing.
        if (SongEnded())
        {
            playing = false;
        }
        else
        {
            endTime = Time.time;
        }
    }

    public bool SongEnded()
    {
        return playing && Time.time >= endTime;
    }

    public bool NextLyricReady()
    {
        // Needs Play first, since currentLyrics is null until then. Example: a song started at
        // Time.time 10 makes its 4 s "(verse)" ready from 14 on, and the length check stops after
        // the last line.
        return nextLyric < currentLyrics.Length && Time.time - startTime >= currentLyrics[nextLyric].time;
    }

    public LyricData GetNextLyricData()
    {
        // Returns the line and advances; call it only after NextLyricReady is true, or the index
        // runs past the table.
        return currentLyrics[nextLyric++];
    }

    public List<string> GetUnlockedSongNames()
    {
        List<string> names = new List<string>();
        // Titles come out in Song order, keeping those whose flag is 1.
        for (int i = 0; i < titles.Length; i++)
        {
            if (ZPlayerPrefs.GetInt("UnlockedSong_" + i) == 1)
            {
                names.Add(titles[i]);
            }
        }
        return names;
    }

    public bool UnlockedSong(string title)
    {
        int i = SongIndex(title);
        // A title that matches nothing gives -1, which reads as locked.
        return i >= 0 && ZPlayerPrefs.GetInt("UnlockedSong_" + i) == 1;
    }

    public Song GetSongName(string title)
    {
        // An unknown title becomes (Song)-1, which is none of the four songs, so UnlockedSong is
        // the way to learn a title is known.
        return (Song)SongIndex(title);
    }

    int SongIndex(string title)
    {
        // " gone " is trimmed and lowercased to "gone", which matches "Gone" at index 3.
        return Array.FindIndex(titles, t => t.ToLower() == title.Trim().ToLower());
    }

    // Saves the song as found, the terminal tells of it at the next boot
    public static void UnlockSong(Song song)
    {
        // Checking first means SongFound is set only when a song becomes newly unlocked.
        if (ZPlayerPrefs.GetInt("UnlockedSong_" + (int)song) != 1)
        {
            ZPlayerPrefs.SetInt("UnlockedSong_" + (int)song, 1);
            ZPlayerPrefs.SetInt("SongFound", 1);
        }
    }
}
