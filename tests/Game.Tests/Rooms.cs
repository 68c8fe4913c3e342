using System.IO;
using System.Linq;
using UnityEngine;

// Tests that play in rooms: the engine content of a run is built before each test.
public abstract class Rooms : World
{
    // Engine content put in place as the bundles would hold it: the camp with its chapter door,
    // every room of the map table (a GameScene with three left and three right doors), the
    // monsters, the pickups, the chapter's end door and the camp's elder. The other bundles are
    // the project's own.
    const string Door = @"
  {0} position={1},{2},0
    + Door pos={0}
    Obstacle
    Item
    Anim
      + Spine.Unity.SkeletonAnimation
    EnterPos
      + BoxCollider2D isTrigger=true size=1,1";
    const string Monster = "{0}\n  + PrefabConfig\n  + Monster avatar=@Avatar hpBar=@Hp boneAttachments=[]\n  Avatar\n    + Avatar\n    Skeleton\n      + Spine.Unity.SkeletonAnimation\n  Hp\n    + SpriteRenderer\n";

    protected Rooms()
    {
        string bundles = BundlesBeside("runbundles");
        Directory.CreateDirectory(Path.Combine(bundles, "scenes"));
        Directory.CreateDirectory(Path.Combine(bundles, "monsters"));
        string room = "{0}\n  + GameScene\n";
        for (var pos = DoorPos.LeftUp; pos <= DoorPos.RightDown; pos++)
            room += string.Format(Door, pos, pos < DoorPos.RightUp ? -8 : 8, 4 - 4 * (((int)pos - 1) % 3));
        foreach (var name in CSV.map.Instance().Datadic.Keys.Select(id => CSV.map.getline(id).prefab))
            File.WriteAllText(Path.Combine(bundles, "scenes", name + ".prefab"), string.Format(room + "\n", name));
        File.WriteAllText(Path.Combine(bundles, "scenes", "Camp.prefab"),
            "Camp\n  + GameScene defaultPos=0,0\n  ChapterDoor position=5,0,0\n    + ChapterDoor chapter=1\n    + BoxCollider2D isTrigger=true size=1,1\n");
        foreach (var id in CSV.monster.Instance().Datadic.Keys)
            File.WriteAllText(Path.Combine(bundles, "monsters", CSV.monster.getline(id).model + ".prefab"), string.Format(Monster, CSV.monster.getline(id).model));
        Directory.CreateDirectory(Path.Combine(bundles, "battleitem"));
        foreach (var id in CSV.item.Instance().Datadic.Keys)
            File.WriteAllText(Path.Combine(bundles, "battleitem", CSV.item.getline(id).dropPrefab + ".prefab"),
                CSV.item.getline(id).dropPrefab + "\n  + ItemBase\n  + ItemSuck speed=10\n  + BoxCollider2D isTrigger=true size=0.5,0.5\n");
        Directory.CreateDirectory(Path.Combine(bundles, "sceneitem"));
        File.WriteAllText(Path.Combine(bundles, "sceneitem", "EndChapterDoor.prefab"),
            "EndChapterDoor\n  + FinalDoor\n  + BoxCollider2D isTrigger=true size=1,1\n");
        Directory.CreateDirectory(Path.Combine(bundles, "npc"));
        File.WriteAllText(Path.Combine(bundles, "npc", "Elder.prefab"), "Elder\n  + Role\n  + StoryRole\n");
        SkipTutorial();
    }

    // The game scene's follow camera stays from room to room; the first room's SceneInit action
    // points it at the hero.
    protected static GameManager Start()
    {
        var follow = MainCamera();
        var manager = StartGame();
        follow.Init(GameUtils.Hero.transform, Camera.main, Vector2.zero, new Vector2(20, 12));
        return manager;
    }

    // The hero walks onto a door (or an item): the trigger fires on the next physics step.
    protected static void Walk(Vector3 to, int frames = 5)
    {
        GameUtils.Hero.transform.position = to;
        Engine.RunFrames(frames);
    }

    // From the camp through the chapter door into the first room, and past the floor map.
    protected static LevelManager EnterChapter()
    {
        Start();
        Walk(GameObject.Find("Camp/ChapterDoor").transform.position, 10);
        Walk(Vector3.zero, 200);
        return GameUtils.GetModule<LevelManager>();
    }
}
