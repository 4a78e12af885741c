// One timed line of a song, handed to the terminal by SongPlayer
public class LyricData
{
    public float time;      // Seconds from the start of the song
    public string lyric;    // "CLEAR" clears the screen instead of printing
    public float outspeed;  // Type speed of the line

    public LyricData(float time, string lyric, float outspeed)
    {
        this.time = time;
        this.lyric = lyric;
        this.outspeed = outspeed;
    }
}
