using System;

// Does Unity's part: starts the game as the engine would, then prints the story save it loaded.
public class Program
{
    static void Main()
    {
        // Init must run first: storyBundle and its save are null until it does.
        BundlePackage.Init();

        StorySaveData save = BundlePackage.storyBundle.save;
        Console.WriteLine($"difficult: {save.difficult}, life: {save.life}, hp: {save.hp}/{save.maxHp}, storyLevel: {save.storyLevel}");

        for (int i = 0; i < save.stages.Length; i++)
        {
            Stage stage = save.stages[i];
            // A null stage prints as a dash instead of failing on readyList.
            Console.WriteLine(stage == null ? $"stage {i}: -" : $"stage {i}: {stage.category} {string.Join(", ", stage.readyList)}");
        }

        Console.WriteLine($"story ({save.storyState}):");
        foreach (StoryRow row in BundlePackage.storyBundle.GetStory())
        {
            Console.WriteLine($"{row.name}: {row.talk.Replace("\n", " / ")}");
        }
    }
}
