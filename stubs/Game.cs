// Stand-in for the game that loads the mod, which these machines lack: only the members that the
// mod, the game components and the example call. The plain game state that the mod reads (current
// stage, the ball, the language, the game's own texts) are fields that the host's part sets.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
  private static T instance;

  // Creates the one instance on first use. It is handed out before its constructor has finished,
  // since the singletons reach each other from their constructors and field initialisers.
  public static T Instance {
    get {
      if(instance == null) {
        instance = (T) RuntimeHelpers.GetUninitializedObject(typeof(T));
        new GameObject(typeof(T).Name).Attach(instance);
        typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
          .Invoke(instance, null);
      }
      return instance;
    }
  }
}

public static class DefineEnum {
  // GAMEINFO_MIS_11 stands for a stage that the mod has no splits for.
  public enum GAMEINFO_MIS {
    GAMEINFO_MIS_01, GAMEINFO_MIS_02, GAMEINFO_MIS_03, GAMEINFO_MIS_04, GAMEINFO_MIS_05,
    GAMEINFO_MIS_06, GAMEINFO_MIS_07, GAMEINFO_MIS_08, GAMEINFO_MIS_09, GAMEINFO_MIS_10,
    GAMEINFO_MIS_11
  }

  public enum LANGUAGE { JAPANESE = 0, ENGLISH = 1 }
}

public class HudController : MonoBehaviour {}

public class GameManager {
  public HudController hudController;
}

public class GlobalWork : SingletonMonoBehaviour<GlobalWork> {
  public GameManager manGame = new GameManager();
  public Text[] textTimeTarget;

  public DefineEnum.GAMEINFO_MIS missionNo = DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01;
  public float diameterCm;
  public float goalSizeCm;
  public bool isBoosting;
  public DefineEnum.LANGUAGE language = DefineEnum.LANGUAGE.ENGLISH;
  public Dictionary<string, string> texts = new Dictionary<string, string>();
  public Dictionary<DefineEnum.GAMEINFO_MIS, string> missionNames = new Dictionary<DefineEnum.GAMEINFO_MIS, string>();

  public GlobalWork() {
    // The in-stage HUD: a game timer holding the game's two timer texts.
    manGame.hudController = new GameObject("HUD").AddComponent<HudController>();
    GameObject timer = new GameObject("GameTimer");
    timer.transform.SetParent(manGame.hudController.transform);
    textTimeTarget = new Text[2];
    for(int i = 0; i < textTimeTarget.Length; i++) {
      GameObject textObj = new GameObject("TimeText" + i);
      textObj.transform.SetParent(timer.transform);
      textTimeTarget[i] = textObj.AddComponent<Text>();
    }
  }
}

public class UICommon {
  public Text _text_title;
  public Text _text_contentDetail;
}

public class StartsMover : MonoBehaviour {
  public enum STAR_KIND { PLANET }

  public UICommon _uiCommon = new UICommon();

  public StartsMover() {
    // The overworld's planet UI: the title and detail texts, and beside them the labels that the
    // mod lays its texts out against, each at its own place.
    GameObject group = new GameObject("UI_common");
    _uiCommon._text_title = AddText(group.transform, "Text_title", new Vector3(-600f, 400f, 0f));
    _uiCommon._text_contentDetail = AddText(group.transform, "Text_contentDetail", new Vector3(-600f, 200f, 0f));
    GameObject earchUI = new GameObject("go_earchUI");
    earchUI.transform.SetParent(group.transform);
    AddText(earchUI.transform, "Text_L1<<", new Vector3(-800f, 0f, 0f));
    AddText(earchUI.transform, "Text_R1>>", new Vector3(800f, 0f, 0f));
    GameObject moonMode = new GameObject("GO_moonMode");
    moonMode.transform.SetParent(earchUI.transform);
    AddText(moonMode.transform, "Text_sentaku", new Vector3(500f, -400f, 0f));
    AddText(moonMode.transform, "Text_moon", new Vector3(300f, -300f, 0f));
  }

  private static Text AddText(Transform parent, string name, Vector3 position) {
    GameObject textObj = new GameObject(name);
    textObj.transform.SetParent(parent);
    textObj.transform.position = position;
    return textObj.AddComponent<Text>();
  }
}

public class EarchObject : MonoBehaviour {
  public DefineEnum.GAMEINFO_MIS missionNo;
}

public class AttachableProp : MonoBehaviour {}

public static class GameDebug {
  public static bool canDisplayFPS;
}

public class QualitySetting : SingletonMonoBehaviour<QualitySetting> {
  public bool IsSsao;
  public bool IsVignette;
  public bool IsDOF;
}
