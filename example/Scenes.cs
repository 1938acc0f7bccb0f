// The host's part, which Unity's scenes play in the editor: builds the tutorial scene and
// GameScene from the game's classes, with blank placeholder sprites and sound clips.
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds the managers of the scene built last so Screen can read them. Screen reads tutorial only
/// while the Tutorial scene is up and the other fields otherwise, so a field left over from a scene
/// that has been unloaded is not read.
/// </summary>
public static class Scenes {
    public static TutorialManager tutorial;
    public static CoreManager core;
    public static PlayerManager players;
    public static ShootManager shoots;
    public static EnemyManager enemies;
    public static GUIManager gui;
    public static AnimationManager animation;

    /// <summary>
    /// Must run before Engine.Load. A scene load asked for by the game, such as
    /// Application.LoadLevel("GameScene"), reaches these builders through Engine.pendingScene at
    /// the end of the frame.
    /// </summary>
    public static void Register() {
        Engine.scenes["Tutorial"] = BuildTutorial;
        Engine.scenes["GameScene"] = BuildGame;
    }

    // Runs frames of 1/60 s for that long with those keys held, until the game quits.
    public static void Run(float p_seconds, params KeyCode[] p_keys) {
        // The count is rounded to whole frames: 0.5 s gives 30 frames, 0.01 s gives Round(0.6) = 1
        // frame, 0.005 s gives 0 and a negative time gives none. A quit mid-way stops the
        // remaining frames.
        for (int i = (int)System.Math.Round(p_seconds * 60); i > 0 && !Engine.quit; i--) Engine.Step(1f / 60f, p_keys);
    }

    /// <summary>
    /// T is added through the GameObject constructor, so its Awake runs before the parent is set or
    /// any field below is filled in.
    /// </summary>
    static T Make<T>(string p_name, Component p_parent = null) where T : Component {
        var gameObject = new GameObject(p_name, typeof(T));
        if (p_parent != null) gameObject.transform.SetParent(p_parent.transform);
        return gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Each sprite gets its index appended, e.g. Sprites("tutorial", 3) gives tutorial0, tutorial1
    /// and tutorial2.
    /// </summary>
    static List<Sprite> Sprites(string p_name, int p_count) {
        return Enumerable.Range(0, p_count).Select(i => new Sprite { name = p_name + i }).ToList();
    }

    /// <summary>
    /// Both scenes call this. On a later load the new SoundManager's Awake marks its own object for
    /// removal, so the fields set below land on that copy while GetInstance keeps returning the
    /// first.
    /// </summary>
    static void BuildSound() {
        SoundManager sound = Make<SoundManager>("SoundManager");
        // Two AudioSources share the object: this one gets the music clip, and the sfx one gets
        // its clip only when PlaySFX picks a stage clip.
        sound.bgmSource = sound.gameObject.AddComponent<AudioSource>();
        sound.bgmSource.clip = new AudioClip { name = "music" };
        sound.sfxSource = sound.gameObject.AddComponent<AudioSource>();
        // The sets below hold at most 3 sprites, so stages run 0 to 3 and need these 4 clips.
        sound.stageClips = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "stage" + i }).ToList();
    }

    static void BuildTutorial() {
        BuildSound();
        tutorial = Make<TutorialManager>("TutorialManager");
        tutorial.tutorial = Make<SpriteRenderer>("Tutorial");
        tutorial.sprites = Sprites("tutorial", 3);
    }

    /// <summary>
    /// Builds p_sets image sets of p_sprites sprites each, plus the chance weights. For example,
    /// MakeLevel(2, 2, 2f, 1f, 1f) gives sprites core0-0, core0-1, core1-0 and core1-1, and SIMPLE
    /// enemies get weight 2 of a total of 4. fullImagePosition stays zero.
    /// </summary>
    static Level MakeLevel(int p_sets, int p_sprites, float p_simple, float p_mixed, float p_layer) {
        return new Level {
            coreImages = Enumerable.Range(0, p_sets).Select(i => new Level.CoreImage { imageSprites = Sprites("core" + i + "-", p_sprites) }).ToList(),
            fullImageSprite = new Sprite { name = "picture" },
            fullImageScale = Vector3.one,
            simpleChance = p_simple, mixedChance = p_mixed, layerChance = p_layer
        };
    }

    /// <summary>
    /// The layer sprite renderers are children that start inactive. Engine.Prefab then takes the
    /// whole tree out of the running scene, so the prefab itself never updates or collides and only
    /// its Instantiate copies do.
    /// </summary>
    static GameObject EnemyPrefab(Enemy.EnemyType p_type, int p_layers) {
        Enemy enemy = Make<Enemy>("Enemy" + p_type);
        enemy.type = p_type;
        enemy.layers = p_layers;
        enemy.gameObject.AddComponent<CircleCollider2D>().radius = 0.25f;
        for (int i = 0; i < p_layers; i++) Make<SpriteRenderer>("Layer" + i, enemy).gameObject.SetActive(false);
        return Engine.Prefab(enemy.gameObject);
    }

    static void BuildGame() {
        BuildSound();
        core = Make<CoreManager>("Core");
        core.coreSpritesContainer = core.gameObject;
        core.fullImage = Make<SpriteRenderer>("FullImage");
        // The CircleCollider2D added next is the one whose trigger enters reach this component,
        // since trigger messages go to every MonoBehaviour on the object.
        core.coreCollider = core.gameObject.AddComponent<CustomCollider2D>();
        core.gameObject.AddComponent<CircleCollider2D>();
        // CoreManager.level, which is static, picks one of these two levels, and AnimationManager
        // loads the next one while level + 1 < 2.
        core.levels = new List<Level> { MakeLevel(2, 2, 2f, 1f, 1f), MakeLevel(1, 3, 1f, 1f, 1f) };

        gui = Make<GUIManager>("GUI");
        gui.player1Color = Make<Image>("Player1Color", gui);
        gui.player2Color = Make<Image>("Player2Color", gui);
        gui.mixedColor = Make<Image>("MixedColor", gui);

        shoots = Make<ShootManager>("ShootManager");
        shoots.shootsContainer = new GameObject("Shoots");
        Shoot shot = Make<Shoot>("Shoot");
        shot.gameObject.AddComponent<SpriteRenderer>();
        shot.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        // Shots are copied from this prefab, with a radius of 0.1 against the enemies' 0.25.
        shoots.shootPrefab = Engine.Prefab(shot.gameObject);

        players = Make<PlayerManager>("PlayerManager");
        players.player1 = Make<Player>("Player1", players);
        players.player2 = Make<Player>("Player2", players);
        players.player1.gameObject.AddComponent<SpriteRenderer>();
        players.player2.gameObject.AddComponent<SpriteRenderer>();
        players.guiManager = gui;
        players.shootManager = shoots;

        enemies = Make<EnemyManager>("EnemyManager");
        enemies.enemiesContainer = new GameObject("Enemies");
        // The order must follow Enemy.EnemyType, because EnemyManager indexes this list with
        // (int)type.
        enemies.enemyPrefabs = new List<GameObject> { EnemyPrefab(Enemy.EnemyType.SIMPLE, 1), EnemyPrefab(Enemy.EnemyType.MIXED, 1), EnemyPrefab(Enemy.EnemyType.LAYER, 3) };

        animation = Make<AnimationManager>("AnimationManager");
        animation.endScreen = Make<SpriteRenderer>("EndScreen").gameObject;
        // Hidden until AnimationManager.LevelFinished shows it.
        animation.endScreen.SetActive(false);
        // The managers reference each other both ways, so these links are set only after every one
        // of them exists.
        animation.coreManager = core;
        core.animationManager = animation;
        core.playerManager = players;
        core.enemyManager = enemies;
    }

    /// <summary>
    /// IndexOf needs an exact field-by-field match in the colour list: (0, 1, 0) gives index 3,
    /// GREEN, while the default white tint gives "none".
    /// </summary>
    static string Name(Color p_color) {
        int index = GlobalInfo.GetInstance().colorReference.colorList.IndexOf(p_color);
        return index < 0 ? "none" : ((ColorReference.Colors)index).ToString();
    }

    // One line of what the screen would show.
    public static string Screen() {
        // Time is padded to six characters with two decimals, e.g. 1.5 becomes "  1.50s
        // GameScene".
        string line = string.Format("{0,6:0.00}s {1}", Engine.time, Engine.scene);
        if (Engine.scene == "Tutorial") return line + " picture " + (tutorial.tutorial.sprite?.name ?? "-");
        SoundManager sound = SoundManager.GetInstance();
        // Each enemy shows its last colour, or "?" when it has none. The picture part is added
        // only once the full image's alpha is above 0.
        return line + string.Format(" level {0} set {1} stage {2}/{3} target {4} | P1 {5:0}deg {6} P2 {7:0}deg {8} mix {9} | shots {10} | enemies [{11}] | end screen {12} | music {13} sfx {14}{15}",
            CoreManager.level, core.imageSet, core.stage, core.coreSprites.Count, core.colorToTrigger,
            players.player1.GetAngle(), players.player1.color, players.player2.GetAngle(), players.player2.color, Name(gui.mixedColor.color),
            shoots.shootList.Count, string.Join(" ", enemies.enemyList.Select(e => e.type + ":" + (e.colors.Count > 0 ? e.colors[e.colors.Count - 1].ToString() : "?"))),
            animation.endScreen.activeSelf ? "on" : "off", sound.bgmSource.isPlaying ? "on" : "off", sound.sfxSource.clip?.name ?? "-",
            core.fullImage.color.a > 0 ? " | picture " + core.fullImage.color.a.ToString("0.00") : "");
    }
}
