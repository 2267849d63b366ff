/*
 * Loads the game data at startup: the card table, one PlayMusicBundle per row of the Music text,
 * and a new StoryBundle whose Init runs only after its save and story texts are set.
 */
using System.Linq;
using UnityEngine;

public static class BundlePackage
{
    public static ResourceBundle    resourceBundle;
    public static PlayMusicBundle[] allBundles;
    public static StoryBundle       storyBundle;

    public static void Init()
    {
        resourceBundle = Resources.Load<ResourceBundle>("ResourceBundle");
        // Skip(1) drops the header row, and Trim keeps a trailing newline from producing an empty
        // row.
        allBundles     = Resources.Load<TextAsset>("Music").text.Trim().Split('\n').Skip(1).Select(row => new PlayMusicBundle(row)).ToArray();

        storyBundle        = ScriptableObject.CreateInstance<StoryBundle>();
        storyBundle.save   = new StorySaveData();
        storyBundle.storys = Resources.LoadAll<TextAsset>("Story");
        storyBundle.Init();
    }
}
