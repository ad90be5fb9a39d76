/*
 * Drives the mod's handlers as the game would, one event a line from standard input: blank lines
 * and lines whose first word starts with # are skipped, and the first word picks the case in
 * Handle. Events such as play and roll write the stage, ball size and boost into GlobalWork before
 * calling the handler that reads them, while planet, players and postfx build the scene objects
 * that their handlers need. Every event shares the static singletons and the one StartsMover, so
 * UI texts set by one event stay until a later show prints them.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;


/// <summary>
/// Does the game's part: reads one game event a line from standard input, makes the calls that the
/// game would make, and prints what the screen shows. The save files are in the working directory.
/// </summary>
class Program {
  /// <summary>
  /// Created in the static initialisers before Main runs and shared by every event, so the
  /// overworld texts that the handlers set on StartsMover's UI are still there when a later show
  /// reads them.
  /// </summary>
  static GlobalWork gWork          = SingletonMonoBehaviour<GlobalWork>.Instance;
  static PModHandlers handlers     = SingletonMonoBehaviour<PModHandlers>.Instance;
  static StartsMover startsMover   = new GameObject("StartsMover").AddComponent<StartsMover>();
  static EarchObject planet        = null;
  static PlayerOnOff players       = null;
  static GameObject player1, player2;

  static void Main() {
    // Names each stage from its enum position: GAMEINFO_MIS_01, at 0, becomes "Stage 1" and
    // GAMEINFO_MIS_11 becomes "Stage 11".
    foreach(DefineEnum.GAMEINFO_MIS mission in Enum.GetValues(typeof(DefineEnum.GAMEINFO_MIS))) {
      gWork.missionNames[mission] = "Stage " + ((int) mission + 1);
    }
    PModGlobalHotkeys.movedTransform = new GameObject("Moved").transform;

    string line;
    while((line = Console.ReadLine()) != null) {
      // Empty entries are dropped, so extra spaces don't shift the words. A line of only spaces
      // gives no words and is skipped.
      string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if(words.Length > 0 && !words[0].StartsWith("#")) {
        Handle(words);
      }
    }
  }

  static T Parse<T>(string name) {
    return (T) Enum.Parse(typeof(T), name);
  }

  static string OnOff(bool on) {
    return on ? "on" : "off";
  }

  static void Handle(string[] words) {
    switch(words[0]) {
      case "overworld":
        handlers.AfterOverworldStarts(startsMover);
        break;
      case "planet":
        planet = new GameObject("planet").AddComponent<EarchObject>();
        planet.missionNo = Parse<DefineEnum.GAMEINFO_MIS>(words[1]);
        handlers.OnEarchObjectEnter(planet);
        break;
      case "leave":
        handlers.OnEarchObjectExit(planet);
        break;
      case "switch":
        handlers.OnOverworldPlanetChange(startsMover, StartsMover.STAR_KIND.PLANET);
        break;
      case "category":
        handlers.OnRequestCategoryChange();
        break;
      case "play":
        DefineEnum.GAMEINFO_MIS mission = Parse<DefineEnum.GAMEINFO_MIS>(words[1]);
        handlers.OnOverworldMissionSelection(mission);
        // The stage's goal size: its last split size, 100 cm where the mod has no splits for it.
        int[] sizes;
        bool hasSizes     = SingletonMonoBehaviour<ILSplitConditions>.Instance.SWIRL_SIZES.TryGetValue(mission, out sizes);
        gWork.missionNo   = mission;
        gWork.goalSizeCm  = hasSizes ? sizes.Last() : 100;
        // Clears the last run's size and boost before the handler starts the new run.
        gWork.diameterCm  = 0;
        gWork.isBoosting  = false;
        handlers.AfterPhysicsStart();
        break;
      case "roll":
        // The form is "roll N D [boost]": the diameter D and the boost flag are set once and hold
        // for all N ticks, so "roll 10 80" runs ten ticks at 80 cm without boost.
        gWork.diameterCm  = float.Parse(words[2]);
        gWork.isBoosting  = words.Length > 3 && words[3] == "boost";
        for(int i = 0; i < int.Parse(words[1]); i++) {
          handlers.AfterPhysicsTick();
        }
        break;
      case "goal":
        handlers.OnReachedGoalSize();
        break;
      case "key":
        // The key counts as down only during this one Update delivery, since the set is cleared
        // right after, like a key pressed for a single frame.
        Input.keysDown.Add(Parse<KeyCode>(words[1]));
        SingletonMonoBehaviour<PModGlobalHotkeys>.Instance.gameObject.SendMessage("Update");
        Input.keysDown.Clear();
        break;
      case "language":
        gWork.language = Parse<DefineEnum.LANGUAGE>(words[1]);
        break;
      case "players":
        Players(words[1]);
        break;
      case "postfx":
        // The settings must be set before Start is delivered. Each event builds a new camera and
        // profile whose three effects start enabled, so the printed states show what PpsChange's
        // Start left.
        QualitySetting.Instance.IsSsao      = words[1] == "1";
        QualitySetting.Instance.IsVignette  = words[2] == "1";
        QualitySetting.Instance.IsDOF       = words[3] == "1";
        GameObject camera = new GameObject("Camera");
        PostProcessingProfile profile = new PostProcessingProfile();
        camera.AddComponent<PostProcessingBehaviour>().profile = profile;
        camera.AddComponent<PpsChange>();
        camera.SendMessage("Start");
        Console.WriteLine("ambient occlusion: " + OnOff(profile.ambientOcclusion.enabled)
          + ", vignette: " + OnOff(profile.vignette.enabled) + ", depth of field: " + OnOff(profile.depthOfField.enabled));
        break;
      case "show":
        Show();
        break;
      default:
        Console.WriteLine("unknown event: " + string.Join(" ", words));
        break;
    }
  }

  static void Players(string player) {
    if(players == null) {
      // A scene object: the engine fills the component's serialized fields as it loads it.
      player1 = new GameObject("1P");
      player2 = new GameObject("2P");
      players = new GameObject("PlayerOnOff").AddComponent<PlayerOnOff>();
      typeof(PlayerOnOff).GetField("obj1P", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(players, new[] { player1 });
      typeof(PlayerOnOff).GetField("obj2P", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(players, new[] { player2 });
    }
    // Setting enabled delivers OnEnable or OnDisable only when the value changes. Any word other
    // than "off" is parsed as a player number and passed to Setup.
    if(player == "off") {
      players.enabled = false;
    } else {
      players.enabled = true;
      players.Setup(int.Parse(player));
    }
    Console.WriteLine("1P: " + OnOff(player1.activeSelf) + ", 2P: " + OnOff(player2.activeSelf));
  }

  static void Show() {
    Text title = startsMover._uiCommon._text_title;
    Console.WriteLine("title: " + title.text);
    string detail = startsMover._uiCommon._text_contentDetail.text;
    // An empty detail prints no line, and newlines become " / " so that the detail stays on one
    // output line.
    if(detail != "") {
      Console.WriteLine("detail: " + detail.Replace("\n", " / "));
    }
    Console.WriteLine("info: " + StringHelper.GetLocalString("KG_O_MSC_006"));

    // The splits table is looked up among the title's siblings; when it is missing or inactive,
    // nothing is printed for it.
    Transform table = title.transform.parent.Find("splits_table");
    if(table != null && table.gameObject.activeSelf) {
      Console.WriteLine("table: " + table.GetComponent<Text>().text);
      // Rows from top to bottom, columns from left to right, as they stand on the screen.
      foreach(var row in table.Cast<Transform>().GroupBy(cell => cell.position.y).OrderByDescending(row => row.Key)) {
        // Empty cells are dropped and the rest are joined by " | ". Cells fall into one row only
        // when their y positions are exactly equal.
        Console.WriteLine("  " + string.Join(" | ", row.OrderBy(cell => cell.position.x).Select(cell => cell.GetComponent<Text>().text).Where(text => text != "")));
      }
    }

    // Only an active child named DeltaText under the HUD's GameTimer is printed.
    foreach(Transform child in gWork.manGame.hudController.transform.Find("GameTimer")) {
      if(child.gameObject.name == "DeltaText" && child.gameObject.activeSelf) {
        Console.WriteLine("delta: " + child.GetComponent<Text>().text);
      }
    }
    Console.WriteLine("fps: " + OnOff(GameDebug.canDisplayFPS));
    Console.WriteLine("moved: " + PModGlobalHotkeys.movedTransform.position);
  }
}
