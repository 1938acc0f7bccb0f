/*
 * Drives the game through xUnit tests that run on simulated time. Every test first calls Start to
 * reset the shared static state and load a scene. It then advances time with Scenes.Run, sometimes
 * while holding keys, and asserts on scene objects, sprite names, colours and sound clips. Spawn,
 * Hit and ToCore set up a situation in a few frames: they force one enemy type, fire a shot at an
 * enemy, or send an enemy into the core. The time values in the assertions are tied to the game's
 * own timers, so changing those timers shifts these numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Colors = ColorReference.Colors;

// The tests share the engine's static state, so they run one at a time, each in a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    /// <summary>
    /// Resets state before each load: it registers the scenes and seeds Unity's Random with 1, so
    /// spawn choices repeat from run to run. It also sets the level and clears the quit flag, all
    /// before Engine.Load runs.
    /// </summary>
    static void Start(string p_scene, int p_level = 0) {
        Scenes.Register();
        Random.InitState(1);
        CoreManager.level = p_level;
        Engine.quit = false;
        Engine.Load(p_scene);
    }

    /// <summary>
    /// Indexes colorList by the enum's integer value, so assertions compare the colours actually
    /// drawn; this relies on colorList being in enum order.
    /// </summary>
    static Color Shown(Colors p_color) {
        return GlobalInfo.GetInstance().colorReference.colorList[(int)p_color];
    }

    static SoundManager Sound() {
        return SoundManager.GetInstance();
    }

    // Lets the enemy manager spawn one enemy of the type, then stops it.
    static Enemy Spawn(Enemy.EnemyType p_type, params Colors[] p_colors) {
        // Exactly one chance is 1 and the other two are 0, so the requested type is the only one
        // that can spawn.
        CoreManager.levelInfo.simpleChance = p_type == Enemy.EnemyType.SIMPLE ? 1f : 0f;
        CoreManager.levelInfo.mixedChance = p_type == Enemy.EnemyType.MIXED ? 1f : 0f;
        CoreManager.levelInfo.layerChance = p_type == Enemy.EnemyType.LAYER ? 1f : 0f;
        Scenes.enemies.SetChances();
        Scenes.enemies.SetActive(true);
        // Records the list size, then steps 1/60 s frames until it grows; if no enemy ever spawns,
        // this loop never ends.
        int count = Scenes.enemies.enemyList.Count;
        while (Scenes.enemies.enemyList.Count == count) Scenes.Run(1f / 60f);
        // After the spawner is switched off, one more frame runs, and the newest list entry is
        // taken as the spawned enemy.
        Scenes.enemies.SetActive(false);
        Scenes.Run(1f / 60f);
        Enemy enemy = Scenes.enemies.enemyList.Last();
        // Only the first p_colors.Length entries are overwritten; with no colours the enemy keeps
        // the ones it spawned with, as in the completed-set test.
        for (int i = 0; i < p_colors.Length; i++) enemy.colors[i] = p_colors[i];
        return enemy;
    }

    static void Hit(Enemy p_enemy, int p_player, Colors p_color) {
        // The shot starts on the enemy's position, so it hits on the first frame; an empty list
        // afterwards means the shot was used up even when it kills nothing.
        Scenes.shoots.CreateShoot(p_enemy.transform.localPosition, 0f, p_player, p_color);
        Scenes.Run(1f / 60f);
        Assert.Empty(Scenes.shoots.shootList);
    }

    // Sends an enemy of the colour close to the core and lets it reach it.
    static void ToCore(Colors p_color) {
        Enemy enemy = Spawn(Enemy.EnemyType.SIMPLE, p_color);
        // Scaling by 0.25 cuts the distance to the core to a quarter; from the radius-4 ring that
        // is about 1 unit, which the one second below is enough to cover.
        enemy.transform.localPosition = enemy.transform.localPosition * 0.25f;
        Scenes.Run(1f);
        Assert.DoesNotContain(enemy, Scenes.enemies.enemyList);
    }

    [Fact]
    public void TutorialStopsMusicShowsPicturesInTurnThenLoadsLevel0() {
        // Level 1 is loaded first so that music is already playing when the tutorial is loaded and
        // stops it.
        Start("GameScene", 1);
        Scenes.Run(0.1f);
        Assert.True(Sound().bgmSource.isPlaying);
        Engine.Load("Tutorial");
        Scenes.Run(0.1f);
        Assert.False(Sound().bgmSource.isPlaying);
        Assert.Equal("tutorial0", Scenes.tutorial.tutorial.sprite.name);
        // tutorial0 shows first and tutorial1 after 8 s; 16 s later GameScene is loaded again with
        // the level reset to 0.
        Scenes.Run(8f);
        Assert.Equal("tutorial1", Scenes.tutorial.tutorial.sprite.name);
        Scenes.Run(16f);
        Assert.Equal("GameScene", Engine.scene);
        Assert.Equal(0, CoreManager.level);
    }

    [Fact]
    public void LevelStartLaysOutTheFirstSetAndFadesTheFirstSpriteIntoTheTarget() {
        Start("GameScene");
        // Zero simple and layer chances on level 0 leave MIXED as the only type, which the final
        // assertion checks.
        Scenes.core.levels[0].simpleChance = 0f;
        Scenes.core.levels[0].layerChance = 0f;
        Scenes.Run(0.1f);
        Assert.True(Sound().bgmSource.isPlaying);
        Assert.Equal(new[] { "core0-0", "core0-1" }, Scenes.core.coreSprites.Select(s => s.sprite.name));
        // The second core sprite starts fully transparent, and within 2 s the first one fades to
        // the target colour.
        Assert.Equal(0f, Scenes.core.coreSprites[1].color.a);
        Scenes.Run(2f);
        Assert.Equal(Shown(Scenes.core.colorToTrigger), Scenes.core.coreSprites[0].color);
        Scenes.Run(4f);
        Assert.NotEmpty(Scenes.enemies.enemyList);
        Assert.All(Scenes.enemies.enemyList, e => Assert.Equal(Enemy.EnemyType.MIXED, e.type));
    }

    [Fact]
    public void PlayersOrbitTheCore() {
        Start("GameScene");
        // D moves player 1 and Keypad4 moves player 2, both on a circle of radius 1.23 around the
        // core.
        Scenes.Run(0.5f, KeyCode.D, KeyCode.Keypad4);
        Assert.Equal(120f, Scenes.players.player1.GetAngle(), 1);
        Assert.Equal(60f, Scenes.players.player2.GetAngle(), 1);
        Assert.Equal(1.23f, Vector3.Magnitude(Scenes.players.player1.transform.position), 3);
        // Holding A and D together still moves player 1, from 120 to 180 degrees in half a second.
        Scenes.Run(0.5f, KeyCode.A, KeyCode.D);
        Assert.Equal(180f, Scenes.players.player1.GetAngle(), 1);
    }

    [Fact]
    public void ShotsFlyOutwardInThePlayersColourOncePerCooldownAndGoAt9Units() {
        Start("GameScene");
        Scenes.Run(0.5f, KeyCode.S, KeyCode.KeypadEnter);
        // Player 1 starts red and player 2 blue; each gets one shot from the half-second hold.
        Assert.Equal(new[] { (1, Colors.RED), (2, Colors.BLUE) }, Scenes.shoots.shootList.Select(s => (s.playerIndex, s.color)));
        // An x below -1.23 means player 1's shot has already left the orbit radius, heading
        // outward.
        Assert.True(Scenes.shoots.shootList[0].transform.localPosition.x < -1.23f);
        Scenes.Run(0.3f, KeyCode.Space, KeyCode.Keypad5);
        // The 0.3 s hold adds exactly one more shot per player, which shows the cooldown.
        Assert.Equal(4, Scenes.shoots.shootList.Count);
        // The first pair is removed before the second, so at this point only the later two remain.
        Scenes.Run(1.4f);
        Assert.Equal(2, Scenes.shoots.shootList.Count);
        Scenes.Run(0.2f);
        Assert.Empty(Scenes.shoots.shootList);
    }

    [Fact]
    public void ColourChangeStepsThroughThePrimariesAndTheGuiShowsTheMix() {
        Start("GameScene");
        // E and Keypad9 step forward one colour; the evidence gives the cycle red to blue to
        // yellow to red. Player 1 goes red to blue, player 2 blue to yellow, and the GUI shows
        // their mix, green.
        Scenes.Run(0.5f, KeyCode.E, KeyCode.Keypad9);
        Assert.Equal(Colors.BLUE, Scenes.players.player1.color);
        Assert.Equal(Colors.YELLOW, Scenes.players.player2.color);
        Assert.Equal(Shown(Colors.BLUE), Scenes.gui.player1Color.color);
        Assert.Equal(Shown(Colors.GREEN), Scenes.gui.mixedColor.color);
        Scenes.Run(0.5f, KeyCode.Q, KeyCode.Keypad9);
        Assert.Equal(Colors.RED, Scenes.players.player1.color);
        Assert.Equal(Colors.RED, Scenes.players.player2.color);
        Assert.Equal(Shown(Colors.RED), Scenes.gui.mixedColor.color);
        // Q and Keypad7 step backward: player 1 goes red to yellow, and player 2 goes from red
        // back to yellow.
        Scenes.Run(0.5f, KeyCode.Q, KeyCode.Keypad7);
        Assert.Equal(Colors.YELLOW, Scenes.players.player1.color);
        Assert.Equal(Colors.YELLOW, Scenes.players.player2.color);
    }

    [Fact]
    public void GuiMixesTwoColoursAsEnemiesPairThem() {
        Start("GameScene");
        Scenes.Run(0.1f);
        // Each pair of primaries must give the listed secondary, drawn in its displayed colour.
        foreach (var (a, b, mix) in new[] { (Colors.RED, Colors.BLUE, Colors.PURPLE), (Colors.YELLOW, Colors.BLUE, Colors.GREEN), (Colors.RED, Colors.YELLOW, Colors.ORANGE) }) {
            Scenes.gui.UpdateMixedColor(a, b);
            Assert.Equal(Shown(mix), Scenes.gui.mixedColor.color);
        }
    }

    [Fact]
    public void EnemiesAppearOnARingAndMoveIn() {
        Start("GameScene");
        Scenes.Run(2.1f);
        // At 2.1 s exactly one enemy exists, on the ring of radius 4. A second later it is at 3.5,
        // so it moves inward at about 0.5 units per second.
        Enemy enemy = Assert.Single(Scenes.enemies.enemyList);
        Assert.StartsWith("Enemy", enemy.name);
        Assert.Equal(4f, Vector3.Magnitude(enemy.transform.position), 1);
        Scenes.Run(1f);
        Assert.Equal(3.5f, Vector3.Magnitude(enemy.transform.position), 1);
    }

    [Fact]
    public void ShotsKillEnemiesByTheirColourRules() {
        Start("GameScene");
        Scenes.Run(0.1f);
        Enemy simple = Spawn(Enemy.EnemyType.SIMPLE, Colors.BLUE);
        // A simple enemy survives a shot of another colour and dies to one of its own.
        Hit(simple, 1, Colors.RED);
        Assert.Contains(simple, Scenes.enemies.enemyList);
        Hit(simple, 1, Colors.BLUE);
        Assert.DoesNotContain(simple, Scenes.enemies.enemyList);

        Enemy mixed = Spawn(Enemy.EnemyType.MIXED, Colors.PURPLE);
        // A purple mixed enemy survives red and blue from the same player. After 2.1 s, blue from
        // player 2 followed by red from player 1 kills it.
        Hit(mixed, 1, Colors.RED);
        Hit(mixed, 1, Colors.BLUE);
        Assert.Contains(mixed, Scenes.enemies.enemyList);
        Scenes.Run(2.1f);
        Hit(mixed, 2, Colors.BLUE);
        Assert.Contains(mixed, Scenes.enemies.enemyList);
        Hit(mixed, 1, Colors.RED);
        Assert.DoesNotContain(mixed, Scenes.enemies.enemyList);

        Enemy layered = Spawn(Enemy.EnemyType.LAYER, Colors.RED, Colors.BLUE, Colors.YELLOW);
        // Yellow, the last entry, peels one layer and hides the last child. The red shot that
        // follows changes nothing, because red is not the outermost layer.
        Hit(layered, 1, Colors.YELLOW);
        Hit(layered, 1, Colors.RED);
        Assert.Equal(new[] { Colors.RED, Colors.BLUE }, layered.colors);
        Assert.False(layered.transform.Cast<Transform>().Last().gameObject.activeSelf);
        Hit(layered, 2, Colors.BLUE);
        Hit(layered, 1, Colors.RED);
        Assert.DoesNotContain(layered, Scenes.enemies.enemyList);
    }

    [Fact]
    public void CoreStageGoesUpOnTheTargetColourAndDownOnAWrongOneWithItsSound() {
        Start("GameScene");
        Scenes.Run(0.1f);
        // The wrong colour is picked so it differs from the target; at stage 0 the stage stays 0
        // but still plays stage0.
        ToCore(Scenes.core.colorToTrigger == Colors.RED ? Colors.BLUE : Colors.RED);
        Assert.Equal(0, Scenes.core.stage);
        Assert.Equal("stage0", Sound().sfxSource.clip.name);
        ToCore(Scenes.core.colorToTrigger);
        Assert.Equal(1, Scenes.core.stage);
        Assert.Equal("stage1", Sound().sfxSource.clip.name);
        // After a stage-up, the next core sprite fades to the current target within 2 s.
        Scenes.Run(2f);
        Assert.Equal(Shown(Scenes.core.colorToTrigger), Scenes.core.coreSprites[1].color);
        // A wrong colour at stage 1 drops the stage back to 0.
        ToCore(Colors.GREEN);
        Assert.Equal(0, Scenes.core.stage);
        Assert.Equal("stage0", Sound().sfxSource.clip.name);
        // A wrong colour half a second after a right one: the earlier fade out must not hide the new target.
        Enemy right = Spawn(Enemy.EnemyType.SIMPLE, Scenes.core.colorToTrigger);
        Enemy wrong = Spawn(Enemy.EnemyType.SIMPLE, Colors.GREEN);
        right.transform.localPosition = right.transform.localPosition * 0.3f;
        wrong.transform.localPosition = wrong.transform.localPosition * 0.3f;
        // Both enemies arrive within 4 s, the stage ends at 0, and the first sprite still shows
        // the target colour.
        Scenes.Run(4f);
        Assert.Equal(0, Scenes.core.stage);
        Assert.Equal(Shown(Scenes.core.colorToTrigger), Scenes.core.coreSprites[0].color);
    }

    [Fact]
    public void CompletedSetFadesEnemiesAndLaysOutTheNextSet8SecondsLater() {
        Start("GameScene");
        Scenes.Run(0.1f);
        ToCore(Scenes.core.colorToTrigger);
        // This enemy keeps its spawned colour; it is only used to check that enemies stop once the
        // set is done.
        Enemy left = Spawn(Enemy.EnemyType.SIMPLE);
        ToCore(Scenes.core.colorToTrigger);
        // Two right hits complete level 0's two-sprite set: imageSet becomes 1 and the enemies
        // stop moving.
        Assert.Equal(1, Scenes.core.imageSet);
        Assert.False(left.moving);
        // By 7 s the enemies are gone but the old sprites remain; the next set appears at 8 s with
        // the stage reset, and enemies come back 2 s later.
        Scenes.Run(7f);
        Assert.Empty(Scenes.enemies.enemyList);
        Assert.Equal("core0-0", Scenes.core.coreSprites[0].sprite.name);
        Scenes.Run(1f);
        Assert.Equal(new[] { "core1-0", "core1-1" }, Scenes.core.coreSprites.Select(s => s.sprite.name));
        Assert.Equal(0, Scenes.core.stage);
        Scenes.Run(2f);
        Assert.NotEmpty(Scenes.enemies.enemyList);
    }

    [Fact]
    public void LastLevelDoneStopsPlayersAndCoreFadesInThePictureAndKeepsTheEndScreen() {
        Start("GameScene", 1);
        Scenes.Run(0.1f);
        // Level 1 needs three right colours. Afterwards the players are inactive, the core
        // collider is off, stage3 plays and the full picture is set.
        for (int i = 0; i < 3; i++) ToCore(Scenes.core.colorToTrigger);
        Assert.False(Scenes.players.active);
        Assert.False(Scenes.core.coreCollider.enabled);
        Assert.Equal("stage3", Sound().sfxSource.clip.name);
        Assert.Equal("picture", Scenes.core.fullImage.sprite.name);
        // The end screen appears between 5 and 6 s and is still up at 16 s. The picture is fully
        // white, and the level stays 1 because no next level is loaded.
        Scenes.Run(5f);
        Assert.False(Scenes.animation.endScreen.activeSelf);
        Scenes.Run(1f);
        Assert.True(Scenes.animation.endScreen.activeSelf);
        Scenes.Run(10f);
        Assert.Equal(Color.white, Scenes.core.fullImage.color);
        Assert.True(Scenes.animation.endScreen.activeSelf);
        Assert.Equal(1, CoreManager.level);
    }

    [Fact]
    public void FinishedLevelWithANextOneShowsTheEndScreenThenLoadsIt() {
        Start("GameScene");
        Scenes.Run(0.1f);
        // Calling LevelFinished directly shows the end screen at once. After 4.1 s level 1 is
        // loaded with the screen hidden, and one frame later the core has three sprites.
        Scenes.animation.LevelFinished();
        Assert.True(Scenes.animation.endScreen.activeSelf);
        Scenes.Run(4.1f);
        Assert.Equal(1, CoreManager.level);
        Assert.False(Scenes.animation.endScreen.activeSelf);
        Scenes.Run(0.1f);
        Assert.Equal(3, Scenes.core.coreSprites.Count);
    }

    [Fact]
    public void EscapeQuits() {
        Start("GameScene");
        Scenes.Run(0.1f);
        Assert.False(Engine.quit);
        // Holding Escape for one step sets Engine.quit.
        Scenes.Run(0.1f, KeyCode.Escape);
        Assert.True(Engine.quit);
    }
}
