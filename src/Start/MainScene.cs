/*
 * Builds the main scene from MainScene.json in the application's Resources folder. It creates the
 * tagged camera and canvas, the event system, and the background, player and enemy sprites with
 * their animated children. It then adds the managers and hands each one references to those
 * objects along with the deserialized data. GameStart assigns Build as the engine's scene builder.
 * Other code finds the camera and canvas by the tags MainCamera and MainCanvas, so those tags must
 * stay as set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene as the Unity player would load it: camera, canvas, event system, the
/// managers with the data the scene holds (src/Resources/MainScene.json), the player and enemy
/// sprites, and the message popup.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// GameStart boots the engine with this scene name.
    /// </summary>
    public const string Name = "Main";

    /// <summary>
    /// Json.NET fills these by matching the file's keys to the field names. A key missing from the
    /// file leaves its field null.
    /// </summary>
    class SceneData
    {
        public RoomTable roomTable;
        public LootTable lootTable;
        public string[] axiesIds;
        public string[] enemies;
        public Dictionary<string, string[]> monsterAnimations;
        public string[] axieAttackAnimations;
        public string axieDeathAnimation;
        public Dictionary<string, string> clips;
        public PlayerStats.MockData playerStatsMockData;
    }

    static string Resource(string file)
    {
        // Reads the whole file as text, and a missing file throws.
        return File.ReadAllText(Path.Combine(Application.dataPath, "Resources", file));
    }

    public static void Build(string sceneName)
    {
        SceneData data = JsonConvert.DeserializeObject<SceneData>(Resource("MainScene.json"));

        // The camera sits at z -10 so that sprites at z 0 are in front of it.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        GameObject canvas = new GameObject("MainCanvas", typeof(Canvas), typeof(CanvasScaler)) { tag = "MainCanvas" };
        CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
        // The canvas layout is scaled against a 1920 by 1080 reference.
        scaler.referenceResolution = new Vector2(1920, 1080);
        new GameObject("EventSystem", typeof(EventSystem));

        SpriteRenderer background = new GameObject("Background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        SpriteRenderer player = new GameObject("Player", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        GameObject axie = Ui.Child(player, "Axie", typeof(SkeletonAnimation), typeof(AxieController), typeof(AxieEquipmentManager));
        Ui.Set(axie.GetComponent<AxieController>(), "attackAnimations", data.axieAttackAnimations);
        Ui.Set(axie.GetComponent<AxieController>(), "deathAnimation", data.axieDeathAnimation);
        // Makes one entry for each EquippableSlotType value, each paired with a new transform
        // named after the value followed by " slot".
        Ui.Set(axie.GetComponent<AxieEquipmentManager>(), "equipmentSlotData", Enum.GetValues<EquippableSlotType>()
            .Select(slot => new AxieEquipmentManager.EquipmentSlotData { equipSlot = slot, slot = Ui.Child(axie.transform, slot + " slot").transform }).ToArray());
        SpriteRenderer enemy = new GameObject("Enemy", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        GameObject monster = Ui.Child(enemy, "Monster", typeof(SkeletonAnimation), typeof(MonsterController));
        // monsterAnimations must hold the keys idle, attack and death, because a missing key makes
        // the dictionary indexer throw KeyNotFoundException.
        Ui.Set(monster.GetComponent<MonsterController>(), "idleAnimations", data.monsterAnimations["idle"]);
        Ui.Set(monster.GetComponent<MonsterController>(), "attackAnimations", data.monsterAnimations["attack"]);
        Ui.Set(monster.GetComponent<MonsterController>(), "deathAnimations", data.monsterAnimations["death"]);
        GameObject questRoomMonster = new GameObject("QuestRoomMonster", typeof(SpriteRenderer));
        // Starts inactive, and the manager receives it below.
        questRoomMonster.SetActive(false);

        MainMenuManager manager = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
        manager.bgSR = background;
        manager.characterPlayerSR = player;
        manager.characterEnemySR = enemy;
        manager.scaler = scaler;
        manager.lootTable = data.lootTable;
        manager.roomTable = data.roomTable;
        manager.axiesIds = data.axiesIds;
        // Only the shader's name is set.
        manager.enemyShader = new Shader { name = "Spine/Skeleton" };
        // Each enemy gets its skeleton JSON from the named resource file, an empty atlas text
        // named after that file, and the texture of Ui.BlankSprite.
        manager.enemiesData = data.enemies.Select(file => new MainMenuManager.EnemyData
        {
            skletonJson = new TextAsset(Resource(file)) { name = file },
            atlas = new TextAsset("") { name = file + ".atlas" },
            texture = (Texture2D)Ui.BlankSprite.texture
        }).ToArray();
        Ui.Set(manager, "questRoomMonster", questRoomMonster);
        Ui.Set(manager, "cardRarityMap", RunPrefabs.MonsterCards());

        Ui.Set(new GameObject("PlayerStats").AddComponent<PlayerStats>(), "mockData", data.playerStatsMockData);
        // The same loot table object goes to both MainMenuManager and GameData.
        new GameObject("GameData").AddComponent<GameData>().lootTable = data.lootTable;

        SFXManager sfx = new GameObject("SFXManager").AddComponent<SFXManager>();
        Ui.Set(sfx, "sfxAudioSource", Ui.Add<AudioSource>(sfx, "Effects"));
        Ui.Set(sfx, "bgMusicAudioSource", Ui.Add<AudioSource>(sfx, "Music"));
        foreach (KeyValuePair<string, string> clip in data.clips) Ui.Set(sfx, clip.Key, Ui.Clip(clip.Value));

        Prefabs.MessagePopup(canvas.transform);
    }
}
