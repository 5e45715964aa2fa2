// The host's part that Unity would play: builds the main menu scene and level 1's scene as the
// scenes would hold them, then plays from the menu to level complete through the scripts' own
// handlers, printing what a player would see.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Set by BuildMenu and BuildLevel1 and read by Main. Loading scene 1 refills the level fields,
    /// while menu still points at the menu's canvas, which a scene load destroys.
    /// </summary>
    static MainMenuUI menu;
    static GameManager gameManager;
    static MissionAI mission;
    static ProgressBar progressBar;
    static GameObject tanker, destination;

    static void Main()
    {
        // SceneManager.LoadScene empties the scene and then calls this with the index. Only index
        // 1 builds anything, so any other index leaves the scene empty.
        Host.BuildScene = index =>
        {
            if (index == 1)
                BuildLevel1();
        };
        // The menu objects exist before the first frame, so Run's 5 frames of 0.02 s give
        // MainMenuUI its Start with every field already set.
        BuildMenu();
        Host.Run(0.1f);
        Console.WriteLine("Main menu: " + Shown(menu.MainMenu, menu.panelLevel));
        // A tap is a plain call to the menu's button handler, because nothing routes input.
        menu.btn_Play();
        Console.WriteLine("Tap Play: " + Shown(menu.MainMenu, menu.panelLevel));
        menu.btn_Level(1);
        Console.WriteLine("Tap Level 1: level " + Preferences.Instance.Level + " loaded");
        // 0.6 s is 30 frames, and the first of them runs Start on each active level behaviour.
        Host.Run(0.6f);
        Console.WriteLine("Briefing: " + Shown(mission.missionPanel) + ", \"" + mission.txtStory.text + "\", progress " + progressBar.progressCount.text);
        mission.HideBriefening();
        Host.Run(0.6f);
        Console.WriteLine("Tap OK: " + Shown(mission.missionPanel) + ", HUD shown: " + mission.hud.isShown);
        // Nothing simulates physics, so the tanker is placed on the destination and handed its
        // contact directly. SendMessage calls OnTriggerEnter on each enabled behaviour of the
        // tanker, passing the destination's BoxCollider.
        tanker.transform.position = destination.transform.position;
        tanker.SendMessage("OnTriggerEnter", destination.GetComponent<Collider>());
        Console.WriteLine("Drive into the destination: HUD shown: " + mission.hud.isShown);
        // Runs half-second steps until LevelComplete shows its panel. The label counts real
        // seconds, because Host.Run plays frames of real time whatever the time scale is.
        for (var time = 0.5f; !gameManager.levelCompletePanel.activeSelf; time += 0.5f)
        {
            Host.Run(0.5f);
            Console.WriteLine($"  {time:F1} s: progress {progressBar.progressCount.text}, {Shown(destination, gameManager.blinkScreen)}");
        }
        Console.WriteLine("Level complete: " + Shown(gameManager.levelCompletePanel) + ", time scale " + Time.timeScale);
    }

    /// <summary>
    /// Lists each object as its name followed by gone when destroyed, up when active in the
    /// hierarchy, or off otherwise, joined by commas. For example, the menu's two panels as built
    /// give "Main menu up, Level panel off". The stub keeps a destroyed object's name, so it can
    /// still be read.
    /// </summary>
    static string Shown(params GameObject[] objects)
    {
        var shown = "";
        foreach (var obj in objects)
            shown += (shown == "" ? "" : ", ") + obj.name + (!obj ? " gone" : obj.activeInHierarchy ? " up" : " off");
        return shown;
    }

    /// <summary>
    /// Makes a bare object with only its Transform; SetActive just sets activeSelf.
    /// </summary>
    static GameObject Panel(string name, bool active = true)
    {
        var panel = new GameObject(name);
        panel.SetActive(active);
        return panel;
    }

    static void BuildMenu()
    {
        menu = new GameObject("Canvas").AddComponent<MainMenuUI>();
        menu.BtnClickClip = new AudioClip();
        menu.MainMenu = Panel("Main menu");
        menu.panelLevel = Panel("Level panel", false);
        menu.helpScreen = Panel("Help", false);
        menu.exit_Panel = Panel("Exit panel", false);
    }

    /// <summary>
    /// Every field is filled right after AddComponent and before any frame. Each script's Start,
    /// which the host runs in the next frame, therefore finds its references set.
    /// </summary>
    static void BuildLevel1()
    {
        gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.blinkScreen = Panel("Blink cover", false);
        gameManager.gameOverPanel = Panel("Game over panel", false);
        gameManager.levelCompletePanel = Panel("Level complete panel", false);

        progressBar = new GameObject("Progress").AddComponent<ProgressBar>();
        progressBar.progressBar = Panel("Progress bar", false);
        progressBar.progressCount = new GameObject("Progress text").AddComponent<Text>();
        progressBar.fillImage = new GameObject("Progress fill").AddComponent<Image>();

        tanker = new GameObject("Milk tanker");
        tanker.AddComponent<Rigidbody>();
        tanker.AddComponent<RCC_CarControllerV3>();
        var milkTanker = tanker.AddComponent<MilkTanker>();
        milkTanker.GM = gameManager;
        milkTanker.PB = progressBar;

        destination = new GameObject("Dairy farm") { tag = "Destination" };
        destination.AddComponent<BoxCollider>();
        destination.transform.position = new Vector3(120, 0, 40);

        mission = new GameObject("MissionAI").AddComponent<MissionAI>();
        mission.player = tanker;
        mission.driver = Panel("Driver", false);
        mission.playerPosition = new GameObject("Tanker start").transform;
        mission.missionPanel = Panel("Briefing", false);
        mission.panelChild = Panel("Briefing frame");
        // Parenting the frame under the briefing makes the frame active in the hierarchy only
        // while the briefing is.
        mission.panelChild.transform.parent = mission.missionPanel.transform;
        mission.txtStory = new GameObject("Story").AddComponent<Text>();
        mission.levelStory = "Drive the milk tanker to the dairy farm";
        mission.taskToDo = 1;
        mission.hud = new GameObject("Destination marker").AddComponent<bl_Hud>();

        new GameObject("HUD manager").AddComponent<bl_HudManager>();
        new GameObject("Main Camera") { tag = "MainCamera" };
    }
}
