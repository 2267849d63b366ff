/*
 * Tracks which tutorials have been shown, using a PlayerPrefs integer per type named "Tutorial_"
 * plus the enum name. IsTutorial reads and sets the flag in one call: the first call returns false
 * and marks the flag, and later calls return true. ResetTimmingTutorial clears only the
 * TimmingStart flag.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TutorialData : ScriptableObject
{
    public enum TUTORIAL
    {
        Story,
        Boss,
        Card,
        Normal,
        Fail,
        TimmingEntry,
        TimmingStart,
        TimmingEnd,
    }

    static TutorialData instance;
    public static TutorialData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = CreateInstance<TutorialData>();
            }
            return instance;
        }
    }

    public bool IsTutorial(TUTORIAL type)
    {
        bool isPlaying = PlayerPrefs.GetInt(string.Format("Tutorial_{0}", type), 0) == 1;

        if (!isPlaying)
        {
            PlayerPrefs.SetInt(string.Format("Tutorial_{0}", type), 1);
        }

        return isPlaying;
    }

    public void ResetTimmingTutorial()
    {
        PlayerPrefs.DeleteKey(string.Format("Tutorial_{0}", TUTORIAL.TimmingStart));
    }
}
