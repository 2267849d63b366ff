/*
 * Parses story dialogue from comma-separated text assets and keeps the player's story progress in
 * an encrypted JSON file under the persistent data path. Init runs Load, then InitStory to parse
 * every TextAsset into a Story keyed by asset name, then Save. NewSaveFile sets HP, lives and
 * starting cards by difficulty and, when a story is started, picks three members at random and
 * assigns songs and modes to five stages. storyLevel drives stageIndex and waveIndex, with three
 * waves per stage. The StoryMain, StoryWin and StoryDefeat methods turn these into a STORY_STATE,
 * and GetStory uses that state to look up the dialogue.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StoryRow
{
    public string name;
    public string talk;
    public bool isLeft;
    public string sprite1;  // CG1 이미지 이름
    public string sprite2;  // CG2 이미지 이름
    public string bg;       // 배경 이미지 이름
    public string voice;    // 음성 이름

    /// <summary>
    /// Column 0 holds the section marker that Story reads. Columns 1 to 7 are name, talk, side, two
    /// sprites, background and voice. A row with fewer than eight columns throws, and a comma
    /// inside the text shifts every later column.
    /// </summary>
    public StoryRow(string row)
    {
        string[] s = row.Trim().Split(',');
        name   = s[1];
        talk    = s[2].Replace("@", "\n");
        // An empty side column defaults to left. Any value other than "L" means right.
        if (string.IsNullOrEmpty(s[3])) { isLeft = true; }
        else                            { isLeft = s[3] == "L"; }
        sprite1 = s[4];
        sprite2 = s[5];
        bg      = s[6];
        voice   = s[7];
    }
}

[System.Serializable]
public class Story
{
    public Dictionary<STORY_STATE, StoryRow[]> storyRows;

    /// <summary>
    /// The first line is skipped as a header. Rows are grouped into sections that start at a row
    /// whose first column is a STORY_STATE name.
    /// </summary>
    public Story(string text)
    {
        string[] arrayText = text.Split('\n');
        storyRows = new Dictionary<STORY_STATE, StoryRow[]>();

        List<StoryRow> storyRowList = new List<StoryRow>();
        STORY_STATE prev = STORY_STATE.None;
        for (int i = 1; i < arrayText.Length; i++)
        {
            string[] array = arrayText[i].Split(',');
            // A marker closes the current section under the previous state. Rows before the first
            // marker go under None, so None is always added, even as an empty array. A repeated
            // state name throws from Dictionary.Add, and an unknown name throws from Enum.Parse.
            if (!string.IsNullOrEmpty(array[0]))
            {
                storyRows.Add(prev, storyRowList.ToArray());
                prev = (STORY_STATE)System.Enum.Parse(typeof(STORY_STATE), array[0]);
                storyRowList.Clear();
            }
            
            // The marker row is itself dialogue, so it becomes the first row of its new section.
            storyRowList.Add(new StoryRow(arrayText[i]));
        }

        // Stores the last section, which no following marker closes.
        storyRows.Add(prev, storyRowList.ToArray());
    }
}

[System.Serializable]
public class Stage
{
    public STORY_CATEGORY category;
    public string[] readyList;

    public Stage(STORY_CATEGORY category, params string[] readyList)
    {
        this.category = category;
        this.readyList = readyList;
    }
}

[System.Serializable]
public class HaveCard
{
    public string name;

    public CARD     id;
    public int      level;
    public int      maxLevel;

    public HaveCard()
    {
        name     = string.Empty;
        id       = CARD.None;
        level    = 0;
        maxLevel = 0;
    }

    public HaveCard(Card card)
    {
        name     = card.name;
        id       = card.id;
        level    = card.level;
        maxLevel = card.maxLevel;
    }

    /// <summary>
    /// True once level reaches maxLevel. A default card with 0/0 therefore counts as maxed.
    /// </summary>
    public bool isMaxLevel => maxLevel <= level;
}

[System.Serializable]
public class StorySaveData
{
    // 보관하는 카드
    public List<HaveCard> haveCards;

    public Stage[] stages;    // 5개의 스테이지

    [Header("Stage")]
    public STORY_STATE storyState;           // 대화 진행 상태.
    public MUSIC_STATE musicState;           // 기본 상태, 혼난후 상태.

    public STORY_DIFFICULT difficult;        // 스토리 난이도.
    public bool  isBeforeFail;          // 이전 실패 기록
    public int   storyLevel;            // 현재 진행 중인 스토리 레벨.
    public bool  isReadStory;

    [Header("Status")]
    public int   maxHp;                 // 최대 체력.
    public int   hp;                    // 현재 체력.
    public int   life;                  // 보유한 목숨

    [Header("Exist")]
    public bool  isExistStory;
}

public class StoryBundle : ScriptableObject
{
    public TextAsset[] storys;

    public StorySaveData save;

    /// <summary>
    /// Max HP per difficulty. NewSaveFile copies these into both maxHp and hp.
    /// </summary>
    public int MAXHP_EASY = 150;
    public int MAXHP_NORMAL = 100;
    public int MAXHP_HARD = 80;
    public int MAXHP_HELL = 50;

    public Dictionary<string, Story> memberStory;
    const string FILENAME = "Story.wak";

    /// <summary>
    /// The constructor switches the given bundle to Minsu mode at once, so the sheet levels
    /// compared later are those of Minsu mode.
    /// </summary>
    private class MinsuBundle
    {
        public STORY_CATEGORY       id;
        public PlayMusicBundle      bundle; 
        public MinsuBundle(STORY_CATEGORY member, PlayMusicBundle bundle)
        {
            this.id = member;
            this.bundle = bundle;
            this.bundle.ChangeMode(MODE.Minsu);
        }
    }

    /// <summary>
    /// Dividing as a float and casting truncates toward zero. Level 7 gives 2.33, so stage 2. Level
    /// -1 gives -0.33, so stage 0.
    /// </summary>
    public int stageIndex => (int)(save.storyLevel / 3f);
    /// <summary>
    /// Level 7 gives wave 1. Level -1 gives -1 in C#, which matches no case in the Story* switches,
    /// so they leave storyState unchanged.
    /// </summary>
    public int waveIndex => save.storyLevel % 3;

    /// <summary>
    /// storyLevel 15 or above gives index 5, which is past the five stages.
    /// </summary>
    public Stage GetCurrentStage() => save.stages[stageIndex];

    public void StoryInvite()
    {
        save.storyState = STORY_STATE.Invite;
    }

    public void StoryMain()
    {
        switch (waveIndex)
        {
            case 0: save.storyState = STORY_STATE.Main1; break;
            case 1: save.storyState = STORY_STATE.Main2; break;
            case 2: save.storyState = STORY_STATE.Main3; break;
        }
    }

    public void StoryWin()
    {
        switch (waveIndex)
        {
            case 0: save.storyState = STORY_STATE.Win1;  break;
            case 1: save.storyState = STORY_STATE.Win2;  break;
            case 2: save.storyState = STORY_STATE.Win3;  break;
        }
    }

    public void StoryDefeat()
    {
        switch (waveIndex)
        {
            case 0: save.storyState = STORY_STATE.Defeat1; break;
            case 1: save.storyState = STORY_STATE.Defeat2; break;
            case 2: save.storyState = STORY_STATE.Defeat3; break;
        }
    }

    public void StoryClear()
    {
        save.storyState = STORY_STATE.Clear;
    }

    /// <summary>
    /// A negative storyLevel reads the "intro" asset. Otherwise the stage category in lower case
    /// must equal a TextAsset name, and the state must exist in that story, or the dictionary
    /// lookup throws.
    /// </summary>
    public StoryRow[] GetStory()
    {
        string category = string.Empty;
        if (save.storyLevel < 0)
        {
            category = "intro";
        }
        else
        {
            category = save.stages[stageIndex].category.ToString().ToLower();
        }
        return memberStory[category].storyRows[save.storyState];
    }

    /// <summary>
    /// Each list has thirteen entries. NewSaveFile reads them in order: indices 0 to 8, three per
    /// member stage. Any difficulty outside the four cases returns null.
    /// </summary>
    public MODE[] GetModes(STORY_DIFFICULT difficult)
    {
        MODE[] modes = null;
        switch (difficult)
        {
            case STORY_DIFFICULT.Easy:
                modes = new MODE[] { MODE.Messi,    MODE.Messi, MODE.Messi, MODE.Messi, MODE.Messi, MODE.Messi, MODE.Messi, MODE.Messi, MODE.Angel, MODE.Angel, MODE.None, MODE.None, MODE.Minsu };
                break;
            case STORY_DIFFICULT.Normal:
                modes = new MODE[] { MODE.Messi,    MODE.Messi, MODE.Messi, MODE.Angel, MODE.Angel, MODE.Angel, MODE.Angel, MODE.Angel, MODE.Wakgood, MODE.Wakgood, MODE.None, MODE.None, MODE.Minsu };
                break;
            case STORY_DIFFICULT.Hard:
                modes = new MODE[] { MODE.Angel, MODE.Angel, MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.None, MODE.None, MODE.Minsu };
                break;
            case STORY_DIFFICULT.Hell:
                modes = new MODE[] { MODE.Wakgood, MODE.Wakgood, MODE.Minsu, MODE.Wakgood, MODE.Wakgood, MODE.Minsu, MODE.Wakgood, MODE.Wakgood, MODE.Minsu, MODE.Minsu, MODE.None, MODE.None, MODE.Minsu };
                break;
        }
        return modes;
    }

    public bool IsExistCard(CARD id)
    {
        for (int i = 0; i < save.haveCards.Count; i++)
        {
            if (save.haveCards[i].id == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Linear search that returns the first card with this id, or null. IsExistCard walks the list
    /// the same way.
    /// </summary>
    public HaveCard GetHaveCard(CARD id)
    {
        for (int i = 0; i < save.haveCards.Count; i++)
        {
            if (save.haveCards[i].id == id)
            {
                return save.haveCards[i];
            }
        }

        return null;
    }

    public void RemoveHaveCard(HaveCard card)
    {
        save.haveCards.Remove(card);
    }

    /// <summary>
    /// Load must run first because it creates the folder and, if needed, a fresh save. InitStory
    /// then builds the dialogue table, and Save writes the loaded state back.
    /// </summary>
    public void Init()
    {
        Load();
        InitStory();
        Save();
    }

    /// <summary>
    /// Replaces the card list outright. Only Easy starts with cards: Tree and Snail at level 1.
    /// </summary>
    public void NewSaveFile(STORY_DIFFICULT difficult, bool isExist)
    {
        save.haveCards = new List<HaveCard>();          // 카드 생성!!
        save.difficult = difficult;

        switch (save.difficult)
        {
            case STORY_DIFFICULT.Easy:
                save.life = 5;
                save.hp   = save.maxHp = MAXHP_EASY;
                save.haveCards.Add(new HaveCard(BundlePackage.resourceBundle.GetCard(CARD.Tree,  1)));
                save.haveCards.Add(new HaveCard(BundlePackage.resourceBundle.GetCard(CARD.Snail, 1)));
                break;
            case STORY_DIFFICULT.Normal:
                save.life = 3;
                save.hp   = save.maxHp = MAXHP_NORMAL;
                break;
            case STORY_DIFFICULT.Hard:
                save.life = 2;
                save.hp   = save.maxHp = MAXHP_HARD;
                break;
            case STORY_DIFFICULT.Hell:
                save.life = 1;
                save.hp   = save.maxHp = MAXHP_HELL;
                break;
        }

        // Level -1 makes GetStory use the intro. The five stages start as nulls and stay null when
        // isExist is false.
        save.storyLevel   = -1;
        save.isBeforeFail = false;
        save.stages       = new Stage[5];
        save.isReadStory  = false;
        save.isExistStory = isExist;

        if (isExist)
        {
            STORY_CATEGORY[] ids = new STORY_CATEGORY[]{ STORY_CATEGORY.INE, STORY_CATEGORY.JINGBURGER, STORY_CATEGORY.LILPA, STORY_CATEGORY.JURURU, STORY_CATEGORY.GOSEGU, STORY_CATEGORY.VIICHAN };
            // 400 to 899 random swaps shuffle the six members, and the first three become the
            // member stages.
            Swap(ids, UnityEngine.Random.Range(400, 900));
            STORY_CATEGORY[] members = new STORY_CATEGORY[] { ids[0], ids[1], ids[2] };

            MODE[] modeList = GetModes(save.difficult);
            int modeCount  = 0;
            int stageCount = 0;

            // In Hell, each member gets one random song that has Minsu mode, and the members are
            // sorted by that song's level so easier members come first.
            if (save.difficult == STORY_DIFFICULT.Hell)
            {
                MinsuBundle[] minsuBundle = new MinsuBundle[3];
                int j = 0;

                foreach (STORY_CATEGORY member in members)
                {
                    // Random.Range with ints excludes the upper bound, so the pick stays inside
                    // the array.
                    PlayMusicBundle[] bundles = BundlePackage.allBundles.Where(b => b.info.storyCategory == member && b.IsContains(MODE.Minsu)).ToArray();
                    Swap(bundles, 50);
                    minsuBundle[j++] = new MinsuBundle(member, bundles[UnityEngine.Random.Range(0, bundles.Length)]);
                }

                Array.Sort(minsuBundle, (MinsuBundle a, MinsuBundle b) => 
                {
                    if (a.bundle.sheet.level < b.bundle.sheet.level)      return -1;
                    else if (a.bundle.sheet.level == b.bundle.sheet.level) return 0;
                    else                                                 return  1;
                });

                // Each member stage needs at least two other songs of that member. In the Hell
                // list, modes 2, 5 and 8 are Minsu, so the chosen Minsu song keeps Minsu mode when
                // modes are applied in order.
                foreach (MinsuBundle minsu in minsuBundle)
                {
                    PlayMusicBundle[] bundles = BundlePackage.allBundles.Where(b => b.info.storyCategory == minsu.id && b.rootFileName != minsu.bundle.rootFileName).ToArray();
                    Swap(bundles, 100);
                    PlayMusicBundle[] playBundle = new PlayMusicBundle[] { bundles[0], bundles[1], minsu.bundle };

                    for (int i = 0; i < playBundle.Length; i++)
                    {
                        playBundle[i].ChangeMode(modeList[modeCount++]);
                    }
          
                    // Songs within a stage are ordered by their sheet level under the mode just
                    // assigned.
                    playBundle  = playBundle.OrderBy(b => b.sheet.level).ToArray();
                    save.stages[stageCount++] = new Stage(minsu.id, playBundle.Select(b => b.rootFileName).ToArray());
                }

                // Stage 3 is a fixed song. Stage 4 is a random Wakgood song that has Minsu mode.
                save.stages[3] = new Stage(STORY_CATEGORY.ISEDOL, "Uma legend");
                string[] minsus = BundlePackage.allBundles.Where(b => b.info.storyCategory == STORY_CATEGORY.WAKGOOD && b.IsContains(MODE.Minsu)).Select(b => b.rootFileName).ToArray();
                Swap(minsus, 100);
                save.stages[4] = new Stage(STORY_CATEGORY.WAKGOOD, minsus[0]);
            }
            else
            {
                // Otherwise, each member gets three random songs of their own, with modes taken
                // from the list in order.
                foreach (STORY_CATEGORY id in members)
                {
                    PlayMusicBundle[] bundles = BundlePackage.allBundles.Where(b => b.info.storyCategory == id).ToArray();
                    Swap(bundles, 100);
                    PlayMusicBundle[] playBundle = new PlayMusicBundle[] { bundles[0], bundles[1], bundles[2] };

                    for (int i = 0; i < playBundle.Length; i++)
                    {
                        playBundle[i].ChangeMode(modeList[modeCount++]);
                    }

                    playBundle = playBundle.OrderBy(b => b.sheet.level).ToArray();
                    save.stages[stageCount++] = new Stage(id, playBundle.Select(b => b.rootFileName).ToArray());
                }

                Stage[] stages = new Stage[] { save.stages[0], save.stages[1], save.stages[2] };
                // The three member stages are reordered by the average sheet level of their songs.
                // Each level is found by the first bundle with that root file name, so a name
                // missing from allBundles throws.
                stages = stages.OrderBy(stage => stage.readyList.Select(rootName => BundlePackage.allBundles.Where(b => b.rootFileName == rootName).First().sheet.level).Average()).ToArray();

                save.stages[0] = stages[0];
                save.stages[1] = stages[1];
                save.stages[2] = stages[2];

              
                // Stage 3 is a random ISEDOL song, and stage 4 a random Wakgood song with Minsu
                // mode.
                string[] isedol = BundlePackage.allBundles.Where(b => b.info.storyCategory == STORY_CATEGORY.ISEDOL).Select(b => b.rootFileName).ToArray();
                Swap(isedol, 100);
                save.stages[3] = new Stage(STORY_CATEGORY.ISEDOL, isedol[0]);

                string[] minsus = BundlePackage.allBundles.Where(b => b.info.storyCategory == STORY_CATEGORY.WAKGOOD && b.IsContains(MODE.Minsu)).Select(b => b.rootFileName).ToArray();
                Swap(minsus, 100);
                save.stages[4] = new Stage(STORY_CATEGORY.WAKGOOD, minsus[0]);
            }
        }
        // Always writes the new state. Load relies on this call to create the file before reading
        // it.
        Save();
    }

    private void InitStory()
    {
        memberStory = new Dictionary<string, Story>();
        foreach (TextAsset text in storys)
        {
            // Trim drops trailing line breaks. An empty last line would split to a single column,
            // and StoryRow would throw on s[1]. A duplicate asset name throws.
            memberStory.Add(text.name, new Story(text.text.Trim()));
        }
    }

    private string GetFolderName() => "SaveData";

    /// <summary>
    /// Pretty-printed JSON is encrypted through CryptManager and overwrites the file. The SaveData
    /// folder must already exist, which Load ensures.
    /// </summary>
    public void Save()
    {
        // 저장하기!
        using (StreamWriter outputStream = new StreamWriter(Path.Combine(Application.persistentDataPath, GetFolderName(), FILENAME)))
        {
            string jsonData = JsonUtility.ToJson(save, true);
            outputStream.Write(CryptManager.Encrypt(jsonData));
        }
    }

    public void Load()
    {
        string filePath = Path.Combine(Application.persistentDataPath, GetFolderName());

        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }

        string pathName = Path.Combine(Application.persistentDataPath, GetFolderName(), FILENAME);

        // A missing file is replaced by an Easy save with no stages, which NewSaveFile writes
        // before the read below.
        if (!File.Exists(pathName))
        {
            NewSaveFile(STORY_DIFFICULT.Easy, false);
        }

        // 읽어오기.
        using (StreamReader streamReader = new StreamReader(pathName))
        {
            string jsonData = streamReader.ReadToEnd().Trim();
            jsonData       = CryptManager.Decrypt(jsonData);
            save           = JsonUtility.FromJson<StorySaveData>(jsonData);
            // Clamps a stored difficulty outside 0 to 3 to the nearest end. For example, 7 becomes
            // 3.
            save.difficult = (STORY_DIFFICULT)Mathf.Clamp((int)save.difficult, 0, 3);
        }
    }

    /// <summary>
    /// Deletes only the file. The in-memory save keeps its values until the next Load.
    /// </summary>
    public void Remove()
    {
        string pathName = Path.Combine(Application.persistentDataPath, GetFolderName(), FILENAME);

        if (File.Exists(pathName))
        {
            File.Delete(pathName);
        }
    }

    /// <summary>
    /// Shuffles in place with count random pair swaps. A pair can pick the same index, which leaves
    /// the array unchanged for that step.
    /// </summary>
    private void Swap<T>(T[] array, int count)
    {
        for (int i = 0; i < count; i++)
        {
            int index1 = UnityEngine.Random.Range(0, array.Length);
            int index2 = UnityEngine.Random.Range(0, array.Length);
            T temp = array[index1];   // a -> temp
            array[index1] = array[index2];  // b -> a
            array[index2] = temp;  // temp -> b
        }
    }
}
