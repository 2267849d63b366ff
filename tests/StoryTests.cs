/*
 * Drives story mode against the Resources files beside the test build. A start writes an Easy
 * save, and NewSaveFile sets life, HP and starting cards per difficulty and can deal stages. The
 * tests step the state through Main, Win, Defeat, Invite and Clear and read the matching script
 * with GetStory. They also check that the save is encrypted and loads back and that cards are
 * found, leveled and removed. Start mimics launch in a new temp folder, so each test begins
 * without a save file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The game's state is static (Application.persistentDataPath, BundlePackage, PlayerPrefs): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StoryTests
{
    // What the engine does at launch, in a new data folder.
    static StoryBundle Start()
    {
        // A new folder means Init finds no save, so each test starts from the same default.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        BundlePackage.Init();
        return BundlePackage.storyBundle;
    }

    static string SavePath => Path.Combine(Application.persistentDataPath, "SaveData", "Story.wak");

    /// <summary>
    /// Card ids must match in order, and every held card must be at level 1.
    /// </summary>
    static void AssertCards(StoryBundle story, params CARD[] ids)
    {
        Assert.Equal(ids, story.save.haveCards.Select(c => c.id));
        Assert.All(story.save.haveCards, c => Assert.Equal(1, c.level));
    }

    [Fact]
    public void StartMakesEasySaveAndReadsIntro()
    {
        StoryBundle story = Start();

        Assert.True(File.Exists(SavePath));
        Assert.Equal(STORY_DIFFICULT.Easy, story.save.difficult);
        Assert.Equal((5, 150, 150), (story.save.life, story.save.hp, story.save.maxHp));
        AssertCards(story, CARD.Tree, CARD.Snail);
        // Before any stage is played, GetStory returns the intro rows in file order.
        Assert.Equal(new[] { "intro\nInvite", "intro\nInvite 2" }, story.GetStory().Select(r => r.talk));
    }

    [Theory]
    [InlineData(STORY_DIFFICULT.Easy,   5, 150)]
    [InlineData(STORY_DIFFICULT.Normal, 3, 100)]
    [InlineData(STORY_DIFFICULT.Hard,   2, 80)]
    [InlineData(STORY_DIFFICULT.Hell,   1, 50)]
    public void NewSaveFileSetsLifeHpAndCards(STORY_DIFFICULT difficult, int life, int hp)
    {
        StoryBundle story = Start();
        // Deleting the save first shows that NewSaveFile writes one, which Load reads back.
        story.Remove();

        // Only the difficulty stats are checked here; tests that need dealt stages pass true.
        story.NewSaveFile(difficult, false);

        Assert.Equal((life, hp, hp), (story.save.life, story.save.hp, story.save.maxHp));
        // -1 means no wave has started yet.
        Assert.Equal(-1, story.save.storyLevel);
        if (difficult == STORY_DIFFICULT.Easy) { AssertCards(story, CARD.Tree, CARD.Snail); }
        else                                   { AssertCards(story); }
        story.Load();
        Assert.Equal(difficult, story.save.difficult);
    }

    /// <summary>
    /// Single fails on a missing or duplicate file name.
    /// </summary>
    static PlayMusicBundle Bundle(string rootFileName) => BundlePackage.allBundles.Single(b => b.rootFileName == rootFileName);

    /// <summary>
    /// Finds which mode's sheet is the chosen one; Sheet has no Equals override, so this matches
    /// only the very object taken from the song's own dictionary.
    /// </summary>
    static MODE PlayedMode(PlayMusicBundle bundle) => bundle.sheets.Single(s => s.Value == bundle.sheet).Key;

    /// <summary>
    /// The ISEDOL stage holds one song, and the WAKGOOD stage holds one song that has a Minsu
    /// sheet.
    /// </summary>
    static void AssertFinalStages(Stage[] stages)
    {
        Assert.Equal(STORY_CATEGORY.ISEDOL, stages[3].category);
        Assert.Single(stages[3].readyList);
        Assert.Equal(STORY_CATEGORY.WAKGOOD, stages[4].category);
        Assert.True(Bundle(Assert.Single(stages[4].readyList)).IsContains(MODE.Minsu));
    }

    /// <summary>
    /// The first three stages use three different member categories, each with three distinct songs
    /// of its own category, played in ascending sheet level.
    /// </summary>
    static void AssertMemberStages(Stage[] stages)
    {
        Assert.Equal(3, stages.Take(3).Select(s => s.category).Distinct().Count());
        foreach (Stage stage in stages.Take(3))
        {
            Assert.True(stage.category < STORY_CATEGORY.ISEDOL);
            Assert.Equal(3, stage.readyList.Distinct().Count());
            Assert.All(stage.readyList, name => Assert.Equal(stage.category, Bundle(name).info.storyCategory));
            int[] levels = stage.readyList.Select(name => Bundle(name).sheet.level).ToArray();
            // Matching its sorted copy means levels never fall within a stage: 3,5,5 passes, 5,3
            // fails.
            Assert.Equal(levels.OrderBy(l => l), levels);
        }
    }

    [Fact]
    public void NormalLineUpPlaysGivenModesOrderedByLevel()
    {
        StoryBundle story = Start();

        story.NewSaveFile(STORY_DIFFICULT.Normal, true);

        Stage[] stages = story.save.stages;
        AssertMemberStages(stages);
        string[] songs = stages.Take(3).SelectMany(s => s.readyList).ToArray();
        // Sorting both sides compares the modes as multisets: the nine modes played must be the
        // first nine that GetModes(Normal) gives, in any order.
        Assert.Equal(story.GetModes(STORY_DIFFICULT.Normal).Take(9).OrderBy(m => m), songs.Select(name => PlayedMode(Bundle(name))).OrderBy(m => m));
        double[] averages = stages.Take(3).Select(s => s.readyList.Average(name => Bundle(name).sheet.level)).ToArray();
        // The average level per stage must not fall from one stage to the next.
        Assert.Equal(averages.OrderBy(a => a), averages);
        AssertFinalStages(stages);
    }

    [Fact]
    public void HellLineUpPlaysOneMinsuSheetPerStage()
    {
        StoryBundle story = Start();

        story.NewSaveFile(STORY_DIFFICULT.Hell, true);

        Stage[] stages = story.save.stages;
        AssertMemberStages(stages);
        // Each member stage has exactly one song played on Minsu.
        PlayMusicBundle[] minsus = stages.Take(3).Select(s => s.readyList.Select(Bundle).Single(b => PlayedMode(b) == MODE.Minsu)).ToArray();
        // Those Minsu songs rise in level from stage to stage.
        Assert.Equal(minsus.OrderBy(b => b.sheet.level), minsus);
        // Every other member song is played on Wakgood.
        Assert.All(stages.Take(3).SelectMany(s => s.readyList).Select(Bundle).Except(minsus), b => Assert.Equal(MODE.Wakgood, PlayedMode(b)));
        // On Hell the ISEDOL stage is one fixed song.
        Assert.Equal("Uma legend", stages[3].readyList[0]);
        AssertFinalStages(stages);
    }

    [Fact]
    public void StoryFlowFollowsWaveAndStage()
    {
        StoryBundle story = Start();
        story.NewSaveFile(STORY_DIFFICULT.Normal, true);

        // Nine levels make three stages of three waves: the stage is level / 3 and the state
        // offset is level % 3, so level 4 is stage 1 with Main2, Win2 and Defeat2.
        for (int level = 0; level <= 8; level++)
        {
            story.save.storyLevel = level;
            Assert.Same(story.save.stages[level / 3], story.GetCurrentStage());
            story.StoryMain();
            // This arithmetic needs each group of STORY_STATE values to be consecutive.
            Assert.Equal(STORY_STATE.Main1 + level % 3, story.save.storyState);
            story.StoryWin();
            Assert.Equal(STORY_STATE.Win1 + level % 3, story.save.storyState);
            story.StoryDefeat();
            Assert.Equal(STORY_STATE.Defeat1 + level % 3, story.save.storyState);
        }
        // Invite and Clear are reached directly, whatever the level.
        story.StoryInvite();
        Assert.Equal(STORY_STATE.Invite, story.save.storyState);
        story.StoryClear();
        Assert.Equal(STORY_STATE.Clear, story.save.storyState);
    }

    [Fact]
    public void GetStoryReadsCurrentStageScript()
    {
        StoryBundle story = Start();
        // The intro rows alternate sides: the first is left, the second right.
        StoryRow[] intro = story.GetStory();
        Assert.True(intro[0].isLeft);
        Assert.False(intro[1].isLeft);

        story.NewSaveFile(STORY_DIFFICULT.Normal, true);
        // Level 4 is the second wave of stage 1, so Win picks that stage's Win2 script.
        story.save.storyLevel = 4;
        story.StoryWin();

        // Script names are the category name in lower case.
        string script = story.save.stages[1].category.ToString().ToLower();
        StoryRow row = Assert.Single(story.GetStory());
        Assert.Equal(script + "\nWin2", row.talk);
        Assert.True(row.isLeft);
    }

    [Fact]
    public void SaveIsEncryptedAndLoadsBack()
    {
        StoryBundle story = Start();
        story.NewSaveFile(STORY_DIFFICULT.Hard, true);
        story.save.storyLevel = 7;
        story.Save();

        // The file does not parse as JSON, so the save is not written as plain JSON.
        Assert.ThrowsAny<JsonException>(() => JsonDocument.Parse(File.ReadAllText(SavePath)));
        Stage[] stages = story.save.stages;
        story.Load();
        Assert.Equal((STORY_DIFFICULT.Hard, 7), (story.save.difficult, story.save.storyLevel));
        // Stages round-trip with the same categories and song order.
        Assert.Equal(stages.Select(s => (s.category, string.Join(",", s.readyList))), story.save.stages.Select(s => (s.category, string.Join(",", s.readyList))));

        // A difficulty of 9, beyond the enum, comes back as Hell after Save and Load.
        story.save.difficult = (STORY_DIFFICULT)9;
        story.Save();
        story.Load();
        Assert.Equal(STORY_DIFFICULT.Hell, story.save.difficult);

        // After Remove, Load with no file falls back to a default Easy save with 5 lives.
        story.Remove();
        Assert.False(File.Exists(SavePath));
        story.Load();
        Assert.Equal((STORY_DIFFICULT.Easy, 5), (story.save.difficult, story.save.life));
    }

    [Fact]
    public void CardsAreFoundLeveledAndRemoved()
    {
        StoryBundle story = Start();

        // The Easy start holds Tree at level 1, with max level 3 from the card table.
        HaveCard tree = story.GetHaveCard(CARD.Tree);
        Assert.True(story.IsExistCard(CARD.Tree));
        Assert.Equal(("Tree", 1, 3), (tree.name, tree.level, tree.maxLevel));
        Assert.False(tree.isMaxLevel);
        // isMaxLevel follows level, so it turns true once level reaches maxLevel.
        tree.level = tree.maxLevel;
        Assert.True(tree.isMaxLevel);
        // The table entry stays at level 0, so the held card is not the table's own object.
        Assert.Equal(0, BundlePackage.resourceBundle.cards[0].level);

        // Removing Tree leaves Snail held, and GetHaveCard gives null for a card no longer held.
        story.RemoveHaveCard(tree);
        Assert.False(story.IsExistCard(CARD.Tree));
        Assert.Null(story.GetHaveCard(CARD.Tree));
        Assert.True(story.IsExistCard(CARD.Snail));
    }
}
