/*
 * Holds player play settings and the song choice for the session. Instance is created lazily and
 * loads each setting from PlayerPrefs through its property setter, so clamping, rounding and the
 * derived static values apply on load. Every setter writes its value straight back to PlayerPrefs.
 */
using UnityEngine;

public class User : ScriptableObject
{
    static User instance;
    public static User Instance
    {
        get
        {
            if (instance == null)
            {
                instance = CreateInstance<User>();

                instance.UserSpeed   = PlayerPrefs.GetFloat(KEY_USER_SPEED, 3f);
                instance.BeatSnap    = PlayerPrefs.GetInt(KEY_BEAT_SNAP, 1);
                instance.SyncOffset  = PlayerPrefs.GetInt(KEY_SYNC_OFFSET, 0);
                instance.NoteOffset  = PlayerPrefs.GetInt(KEY_NOTE_OFFSET, 0);
            }
            return instance;
        }
    }

    static readonly string KEY_USER_SPEED = "USER_SPEED";
    static readonly string KEY_BEAT_SNAP  = "BEAT_SNAP";
    static readonly string KEY_SYNC_OFFSET = "SYNC_OFFSET_VALUE";
    static readonly string KEY_NOTE_OFFSET = "NOTE_OFFSET_VALUE";

    float userSpeed;
    int beatSnap;

    public static readonly float MIN_USER_SPEED = 0.5f;
    public static readonly float MAX_USER_SPEED = 8f;
    public static readonly int MIN_SYNC_OFFSET = -90;
    public static readonly int MAX_SYNC_OFFSET = 90;
    public static readonly int MIN_NOTE_OFFSET = -90;
    public static readonly int MAX_NOTE_OFFSET = 90;

    int syncOffset;
    int noteOffset;

    /// <summary>
    /// Empty; it does nothing when called.
    /// </summary>
    public void Check()
    {
    }

    public float UserSpeed
    {
        get { return userSpeed; }
        set 
        {
            // Clamped to 0.5 to 8, then rounded to one decimal. For example, 3.14 becomes 31.4,
            // then 31, then 3.1.
            userSpeed = Mathf.Clamp(value, MIN_USER_SPEED, MAX_USER_SPEED);
            userSpeed = Mathf.Round(userSpeed * 10) * 0.1f;
            PlayerPrefs.SetFloat(KEY_USER_SPEED, userSpeed);
        }
    }

    public int BeatSnap
    {
        get { return beatSnap; }
        set 
        {
            // No range check; any int is stored as given.
            beatSnap = value;
            PlayerPrefs.SetInt(KEY_BEAT_SNAP, value);
        }
    }

    public int SyncOffset
    {
        get { return syncOffset; }
        set
        {
            syncOffset = Mathf.Clamp(value, MIN_SYNC_OFFSET, MAX_SYNC_OFFSET);
            // Each offset step is 3.334 ms, so an offset of 30 gives about 100.02 ms. The value is
            // static but is set only here, so it stays 0 until Instance has loaded.
            SyncMilliSec = syncOffset * OFFSET_MILLISEC;

            // 저장
            PlayerPrefs.SetInt(KEY_SYNC_OFFSET, syncOffset);
        }
    }

    public static double SyncMilliSec { get; private set; }
    readonly double OFFSET_MILLISEC = 3.3340000000000005;

    public int NoteOffset
    {
        get { return noteOffset; }
        set
        {
            noteOffset = Mathf.Clamp(value, MIN_NOTE_OFFSET, MAX_NOTE_OFFSET);

            // 노트 이동
            NoteSyncHeight = (float)(noteOffset * OFFSET_MILLISEC / 1000 * -Music.FIXED_BEAT_HEIGHT);

            // 저장
            PlayerPrefs.SetInt(KEY_NOTE_OFFSET, noteOffset);
        }
    }

    public static float NoteSyncHeight { get; private set; }

    // 붙잡을곡
    public MusicBundle  selectedBundle;
    public bool         isStoryMode;
    public bool         isEntryNormalMode;      // 미들이냐? 보스냐?
    public bool         isMainRandomMode;       // 메인 랜덤 모드
}
