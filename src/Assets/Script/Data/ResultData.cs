/// <summary>
/// Carries the outcome of one play, which tests record through HighScoreData.OnRecord.
/// </summary>
[System.Serializable]
public class NoteScore
{
}

public class ResultData
{
    public RANK      rank;
    public NoteScore noteScore;
    public float     rate;
    public int       score;
    public bool      isFullCombo;
}
