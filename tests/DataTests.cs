/*
 * Checks persistent player data. User clamps and rounds its settings and gets them back after a
 * restart through PlayerPrefs. TutorialData reports each tutorial as unseen only once, with a
 * reset for the timing one, and HighScoreData keeps only the ten latest results. The first two
 * tests point the data folder at a new temp directory so PlayerPrefs starts empty.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void UserSettingsAreClampedAndReadBackNextRun()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        User user = User.Instance;

        user.UserSpeed = 9f;
        Assert.Equal(8f, user.UserSpeed);
        user.UserSpeed = 2.25f;
        // The 2.25 is expected back as 2.2, with a tolerance for float error.
        Assert.Equal(2.2f, user.UserSpeed, 0.0001f);
        user.SyncOffset = -120;
        // The -120 is held at -90 (the restart check shows it), and SyncMilliSec is -90 × 3.334 =
        // -300.06.
        Assert.Equal(-90 * 3.334, User.SyncMilliSec, 0.0001);
        user.NoteOffset = 120;
        // The expected height is -90 × 3.334 / 1000 × 10 = -3.0006.
        Assert.Equal(-90 * 3.334 / 1000 * Music.FIXED_BEAT_HEIGHT, User.NoteSyncHeight, 0.0001f);
        user.BeatSnap = 4;

        // The next run of the program makes User anew from PlayerPrefs.
        typeof(User).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // This User is built from what PlayerPrefs wrote, as on a new run.
        User next = User.Instance;
        Assert.NotSame(user, next);
        // Speed 2.2, snap 4, and both offsets held to ±90.
        Assert.Equal((2.2f, 4, -90, 90), (next.UserSpeed, next.BeatSnap, next.SyncOffset, next.NoteOffset));
    }

    [Fact]
    public void TutorialShowsOncePerTypeAndTimmingStartResets()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        TutorialData tutorial = TutorialData.Instance;

        // IsTutorial returns false the first time for a type and true afterwards, so asking also
        // marks it as seen.
        Assert.False(tutorial.IsTutorial(TutorialData.TUTORIAL.Story));
        Assert.True(tutorial.IsTutorial(TutorialData.TUTORIAL.Story));
        Assert.False(tutorial.IsTutorial(TutorialData.TUTORIAL.TimmingStart));

        // Only the TimmingStart flag is cleared; Story stays seen.
        tutorial.ResetTimmingTutorial();
        Assert.False(tutorial.IsTutorial(TutorialData.TUTORIAL.TimmingStart));
        Assert.True(tutorial.IsTutorial(TutorialData.TUTORIAL.TimmingStart));
        Assert.True(tutorial.IsTutorial(TutorialData.TUTORIAL.Story));
    }

    [Fact]
    public void HighScoreKeepsLastTenRecords()
    {
        HighScoreData data = new HighScoreData("Ine 1", MODE.Angel, false);
        Assert.Empty(data.beforeList);

        NoteScore noteScore = new NoteScore();
        // Scores 1 to 11 are recorded, so the oldest is dropped and 2 to 11 remain in order.
        for (int i = 1; i <= 11; i++)
        {
            data.OnRecord(new ResultData { rank = RANK.A, noteScore = noteScore, rate = i * 0.5f, score = i, isFullCombo = i == 11 });
        }

        Assert.Equal(Enumerable.Range(2, 10), data.beforeList.Select(r => r.score));
        HighScoreData.HighScoreRecord last = data.beforeList[9];
        // The newest entry is the eleventh result: rate 11 × 0.5 = 5.5, full combo.
        Assert.Equal((RANK.A, 5.5f, true), (last.rank, last.rate, last.isFullCombo));
        // The record keeps the same NoteScore object rather than a copy.
        Assert.Same(noteScore, last.noteScore);
    }
}
