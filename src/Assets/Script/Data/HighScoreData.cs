/*
 * Keeps one chart's score entry (folder, mode and plus flag) with rank, rate, score, combo state,
 * clear and fail counts, and a short history of past results. OnRecord turns each ResultData into
 * a HighScoreRecord and appends it to beforeList, so the history fills in play order.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Marked serializable so Unity can serialize its public fields, including the nested record list.
/// </summary>
[System.Serializable]
public class HighScoreData
{
    [System.Serializable]
    public class HighScoreRecord
    {
        public RANK      rank;
        public NoteScore noteScore;
        public float     rate;
        public int       score;
        public bool      isFullCombo;

        public HighScoreRecord()
        {
            rank        = RANK.None;
            noteScore   = new NoteScore();
            rate        = 0;
            score       = 0;
            isFullCombo = false;
        }

        public HighScoreRecord(ResultData result)
        {
            rank        = result.rank;
            noteScore   = result.noteScore;
            rate        = result.rate;
            score       = result.score;
            isFullCombo = result.isFullCombo;
        }
    }

    // 파일 이름
    public string   folderName;
    public MODE     mode;
    public bool     isPlusMode;
    // ---

    public RANK         rank;
    public NoteScore    noteScore;
    public float        rate;
    public int          score;
    public bool         isFullCombo;
    public int          clearCount;
    public int          failCount;
    /// <summary>
    /// Past results in play order, oldest first; OnRecord keeps at most ten.
    /// </summary>
    public List<HighScoreRecord>    beforeList;
    
    public HighScoreData()
    {
        beforeList  = new List<HighScoreRecord>();
        folderName  = string.Empty;
        mode        = MODE.None;
        isPlusMode  = false;
        rank        = RANK.None;
        rate        = 0f;
        score       = 0;
        isFullCombo = false;
        clearCount  = 0;
        failCount   = 0;
    }

    public HighScoreData(string folderName, MODE mode, bool isPlusMode)
    {
        beforeList  = new List<HighScoreRecord>();
        this.folderName  = folderName;
        this.mode        = mode;
        this.isPlusMode  = isPlusMode;
        this.rank        = RANK.None;
        this.rate        = 0f;
        this.score       = 0;
        this.isFullCombo = false;
        this.clearCount  = 0;
        this.failCount   = 0;
    }

    public void OnRecord(ResultData result)
    {
        HighScoreRecord record = new HighScoreRecord(result);

        // Caps the history at ten. With ten entries the oldest one at index 0 is dropped before
        // the new record is appended, so the list stays at ten.
        if (beforeList.Count >= 10)
        {
            beforeList.RemoveAt(0);
        }
        beforeList.Add(record);
    }
}
