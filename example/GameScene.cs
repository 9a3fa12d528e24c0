/*
 * Builds the whole playable scene in code and then reads back, as text, what its sprite renderers
 * show. Build starts a fresh scene and creates each object in the order the frame loop will later
 * walk them. It fills private serialized fields by reflection and turns templates into prefabs
 * that stay out of the scene. Drawn and Screen take no part in play: they turn the renderers that
 * are live at the moment into an 11 by 11 character view centred on the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's scene as the engine would load it: its objects with the values the inspector gives
/// them. The art is blank, each sprite named by the character that shows it on the screen.
/// </summary>
public class GameScene
{
    public Player Player;
    public DialogueEntity Keeper;
    public SpriteRenderer Cover;
    public Texture2D Map;

    public static GameScene Build()
    {
        // Clears the host's object list, so objects from an earlier Build drop out and everything
        // below joins the new scene.
        EngineHost.NewScene();
        GameScene scene = new GameScene();

        // Made first, so that in each frame the player moves before BoardManager places the entities.
        GameObject player = Make("Player", "@", 0);
        // GameObject.FindGameObjectWithTag("Player") returns this object, since it is the first
        // one in the scene with that tag.
        player.tag = "Player";
        InventoryManager inventory = player.AddComponent<InventoryManager>();
        // Not limited, so Player.UseEquipment never checks the count of -1, and digging with no
        // item is never blocked.
        inventory.m_Inventory.Add(new InventoryItem(Equipment.NONE, false, -1));
        // Limited, so Player.UseEquipment does nothing with it once its count drops below 1.
        inventory.m_Inventory.Add(new InventoryItem(Equipment.Candle, true, 3));
        inventory.m_Inventory.Add(new InventoryItem(Equipment.Gravestone, true, 2));
        Set(inventory, "m_SelectEquipment", new AudioClip { name = "sfx_Select" });
        // Screen centres its view on this component's BoardPosition.
        scene.Player = player.AddComponent<Player>();

        new GameObject("GameManager").AddComponent<GameManager>();
        GameObject sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        // SoundManager's Awake takes the AudioSource from its own object, so both must share one
        // GameObject.
        sound.AddComponent<SoundManager>();
        // Order 2000 is above every other renderer made here, the highest of which is 900.
        GameObject wipe = Make("ScreenWipe", "~", 2000);
        scene.Cover = wipe.GetComponent<SpriteRenderer>();
        // Starts at zero alpha, so Screen shows the board until a wipe raises it.
        scene.Cover.color = new Color(0f, 0f, 0f, 0f);
        // The wipe fades the same renderer whose alpha Screen tests, so the fade and the text view
        // agree.
        Set(wipe.AddComponent<ScreenWipe>(), "m_Cover", scene.Cover);

        GameObject keeper = Make("Keeper", "N", 600);
        Transform notification = Make("Notification", "!", 900).transform;
        notification.SetParent(keeper.transform);
        // Set after parenting, this offset follows the keeper: a keeper drawn at (510, 514) puts
        // "!" at (510, 515), above the keeper's order of 600.
        notification.localPosition = new Vector3(0f, 1f, 0f);
        scene.Keeper = keeper.AddComponent<DialogueEntity>();
        scene.Keeper.BoardPosition = new Vector2Int(510, 514);
        scene.Keeper.m_Talkable = true;
        DialogueTree welcome = Tree("The keeper nods.", Line(true, "Another digger in my graveyard?"));
        welcome.m_Next = Tree("The keeper tends his lantern.", Line(true, "Candles mark the graves you doubt.", "Mind the ghosts below."));
        DialogueTree afterDeath = Tree("...", Line(false, "Back from the dead, are we?"));
        afterDeath.m_Conditions.Add(new DialogueCondition { m_Condition = ConditionType.Death, m_ConditionValue = 1 });
        scene.Keeper.queuedTrees.Add(welcome);
        scene.Keeper.queuedTrees.Add(afterDeath);

        GameObject board = new GameObject("BoardManager");
        BoardManager manager = board.AddComponent<BoardManager>();
        manager.size = 1024;
        // The board manager and scene.Map share one texture. The texture stub indexes pixels as x
        // + y * 1024, so x and y must stay within 0..1023.
        manager.map = scene.Map = new Texture2D(1024, 1024);
        foreach (string clip in new[] { "sfx_Break", "sfx_Ghost", "sfx_Item" })
        {
            // Each clip has the name of the private field it fills, so a sound's log line names
            // that field.
            Set(manager, clip, new AudioClip { name = clip });
        }
        GameObject ghost = Prefab("BadGhost", "G", 600);
        manager.m_BadGhost = ghost.AddComponent<BadGhost>();
        // A copy plays GhostRise from its first Start. With 0.25 seconds a frame, m_Time reaches 1
        // on the fourth Update, counting the Update in the same frame as Start, and
        // AnimationFinished is then sent once.
        ghost.AddComponent<Animator>().AddClip("GhostRise", 1f, "AnimationFinished", true);
        GameObject grave = Prefab("Gravestone", "+", 600);
        manager.m_Gravestone = grave.AddComponent<Gravestone>();
        // Not played on start: GraveAnim runs only when something calls Play("GraveAnim").
        grave.AddComponent<Animator>().AddClip("GraveAnim", 1f, "AnimationComplete");

        GameObject chunk = new GameObject("BoardChunk");
        chunk.transform.SetParent(board.transform);
        BoardChunk chunkRenderer = chunk.AddComponent<BoardChunk>();
        // No sprite, so Drawn skips tile copies until one is assigned.
        chunkRenderer.spritePrefab = Prefab("Tile", null, 0);
        // Same order as tiles: on a tie Drawn keeps whichever renderer it found first.
        chunkRenderer.candlePrefab = Prefab("Candle", "i", 0);
        chunkRenderer.revealed = new[] { Art("."), Art("."), Art(".") };
        chunkRenderer.hidden = new[] { Art("#"), Art("#"), Art("#") };
        chunkRenderer.boneFloor = Art("b");

        GameObject numbers = new GameObject("NumberRenderer");
        numbers.transform.SetParent(board.transform);
        NumberRenderer numberRenderer = numbers.AddComponent<NumberRenderer>();
        Set(numberRenderer, "m_SpritePrefab", Prefab("Number", null, 300).GetComponent<SpriteRenderer>());
        // Range(0, 9) yields 0 to 8, so index n holds the sprite named n.
        numberRenderer.m_NumberSprites = Enumerable.Range(0, 9).Select(n => Art(n.ToString())).ToArray();
        return scene;
    }

    /// <summary>
    /// The name of the sprite drawn on top at each cell: that of the highest sortingOrder among the
    /// live, active renderers there.
    /// </summary>
    public Dictionary<Vector2Int, string> Drawn()
    {
        Dictionary<Vector2Int, SpriteRenderer> top = new Dictionary<Vector2Int, SpriteRenderer>();
        // Finds only active objects in the scene, so prefab templates never count.
        foreach (SpriteRenderer renderer in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            Vector2Int cell = CellOf(renderer);
            // The strict > keeps the earlier renderer when orders are equal.
            if (renderer.sprite != null && (!top.ContainsKey(cell) || renderer.sortingOrder > top[cell].sortingOrder))
            {
                top[cell] = renderer;
            }
        }
        return top.ToDictionary(pair => pair.Key, pair => pair.Value.sprite.name);
    }

    /// <summary>
    /// The board cell a renderer is drawn at.
    /// </summary>
    public static Vector2Int CellOf(SpriteRenderer renderer)
    {
        Vector3 position = renderer.transform.position;
        // Math.Round rounds halves to even: 2.5 gives 2 and 3.5 gives 4.
        return new Vector2Int((int)Math.Round(position.x), (int)Math.Round(position.y));
    }

    /// <summary>
    /// The 11 by 11 cells around the player, top row first; the wipe's cover hides them all while it
    /// shows at all.
    /// </summary>
    public string Screen()
    {
        Dictionary<Vector2Int, string> drawn = Drawn();
        Vector2Int centre = Player.BoardPosition;
        StringBuilder screen = new StringBuilder();
        // y runs downward so the top row prints first, and the five cells on each side plus the
        // centre make 11.
        for (int y = centre.y + 5; y >= centre.y - 5; y--)
        {
            for (int x = centre.x - 5; x <= centre.x + 5; x++)
            {
                // Any alpha above zero hides the board. After one 0.25-second frame of a
                // one-second covering wipe, alpha is 0.25 and every cell shows "~". Empty cells
                // print a space.
                screen.Append(Cover.color.a > 0f ? Cover.sprite.name : drawn.GetValueOrDefault(new Vector2Int(x, y), " "));
            }
            screen.AppendLine();
        }
        // The extra blank line separates one frame's screen from the next.
        return screen.AppendLine().ToString();
    }

    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// An object drawn with one blank sprite, or with none until the game gives it one.
    /// </summary>
    static GameObject Make(string name, string sprite, int sortingOrder)
    {
        GameObject obj = new GameObject(name);
        SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite == null ? null : Art(sprite);
        renderer.sortingOrder = sortingOrder;
        return obj;
    }

    static GameObject Prefab(string name, string sprite, int sortingOrder)
    {
        GameObject prefab = Make(name, sprite, sortingOrder);
        // Only copies made by Instantiate join the scene and get Awake.
        EngineHost.MakePrefab(prefab);
        return prefab;
    }

    /// <summary>
    /// Sets a private serialized field, as loading the scene does.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        // If the named field is missing, GetField returns null and SetValue throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static DialogueTree Tree(string lingerMessage, params DialogueObject[] dialogues)
    {
        DialogueTree tree = ScriptableObject.CreateInstance<DialogueTree>();
        tree.lingerMessage = lingerMessage;
        tree.dialogues = dialogues.ToList();
        return tree;
    }

    static DialogueObject Line(bool once, params string[] lines)
    {
        DialogueObject dialogue = ScriptableObject.CreateInstance<DialogueObject>();
        dialogue.once = once;
        dialogue.dialogues.AddRange(lines);
        return dialogue;
    }
}
