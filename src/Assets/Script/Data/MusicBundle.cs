/*
 * Turns one CSV row of the music list into a song with its file name, story category and a sheet
 * level for each mode it has; PlayMusicBundle adds the sheet chosen for play.
 */
using System;
using System.Collections.Generic;

public class MusicInfo
{
    public STORY_CATEGORY storyCategory;
}

public class Sheet
{
    public int level;
}

public class MusicBundle
{
    public string                   rootFileName;
    public MusicInfo                info;
    public Dictionary<MODE, Sheet>  sheets;     // 모드별 악보

    // rootFileName,category,Messi,Angel,Wakgood,Minsu
    public MusicBundle(string row)
    {
        string[] s = row.Trim().Split(',');
        rootFileName = s[0];
        info         = new MusicInfo { storyCategory = (STORY_CATEGORY)Enum.Parse(typeof(STORY_CATEGORY), s[1]) };
        sheets       = new Dictionary<MODE, Sheet>();
        // Column i maps to MODE i-1, so column 2 is Messi and column 5 Minsu; in "Song,INE,3,,7"
        // the empty column is skipped and only Messi 3 and Wakgood 7 exist.
        for (int i = 2; i < s.Length; i++)
        {
            if (!string.IsNullOrEmpty(s[i]))
            {
                sheets.Add((MODE)(i - 1), new Sheet { level = int.Parse(s[i]) });
            }
        }
    }

    public bool IsContains(MODE mode) => sheets.ContainsKey(mode);
}

public class PlayMusicBundle : MusicBundle
{
    public Sheet sheet;     // 플레이할 악보

    public PlayMusicBundle(string row) : base(row)
    {
    }

    public void ChangeMode(MODE mode)
    {
        // Throws KeyNotFoundException if the song has no sheet for the mode, so check IsContains
        // first.
        sheet = sheets[mode];
    }
}
