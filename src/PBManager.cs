/*
 * Keeps one personal-best record (ILStat) for each pair of level and category. It saves them as
 * one section of the shared save file and shows their sum and per-level details in the overworld
 * UI. PModSave drives it through the section interface: InitNewSection either migrates the older
 * standalone stats file or builds an empty table, ParseSectionBody refreshes entries from saved
 * rows, and ToSectionBody writes them back. After an attempt, the Record methods first snapshot
 * the current sum so the title can later show the new sum beside the previous one, then rewrite
 * the whole save file. The UI methods do nothing until AfterOverworldStarts has supplied a
 * StartsMover.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


class PBManager: SingletonMonoBehaviour<PBManager>, PModSave.SaveFileSectionManager {
  /// <summary>
  /// Both singletons are fetched once, when this object is constructed.
  /// </summary>
  private PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
  private PModSave save         = SingletonMonoBehaviour<PModSave>.Instance;

  /// <summary>
  /// The older standalone stats file, and the name it is renamed to once its rows have been read
  /// into this section.
  /// </summary>
  private const string V01_FILE_PATH = "il-stats.txt";
  private const string V01_MOVED_FILE_PATH = "il-stats-YOU-CAN-DELETE-THIS.txt";

  /// <summary>
  /// This order sets the row order within each category in InitEmptyStats, and the fourth entry
  /// here comes before the third. The same list is what SumOfILsTimeString adds up.
  /// </summary>
  public DefineEnum.GAMEINFO_MIS[] rtaLevels = new DefineEnum.GAMEINFO_MIS[] {
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_02,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_04,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_03,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_05,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_06,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_07,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_08,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_09,
    DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_10,
  };

  /// <summary>
  /// Holds one entry per category and level, built by InitEmptyStats. Lookups search it linearly by
  /// id.
  /// </summary>
  private List<ILStat> stats;
  /// <summary>
  /// Category of the last recorded attempt, paired with oldSumOfILs so the before/after sum is only
  /// shown while that same category is displayed.
  /// </summary>
  private CATEGORY_TAG oldCategory;

  private void WriteSaveFile() {
    save.WriteSaveFile();
  }

  public void InitNewSection() {
    // Migration runs only when the old file exists and no save file does yet; in every other case
    // the section starts as an empty table.
    if(File.Exists(V01_FILE_PATH) && !File.Exists(PModSave.SAVE_FILE_PATH)) {
      TryV01Migration();
    } else {
      InitEmptyStats();
    }
  }

  public string ToSectionBody() {
    var lines = new List<string>();

    // The header row goes first because ParseSectionBody reads the first non-empty line as the
    // header that gives the row format version.
    lines.Add(ILStat.HeaderRowString());
    foreach(ILStat stat in stats) {
      lines.Add(stat.ToRowString());
    }

    return String.Join("\n", lines.ToArray());
  }

  public void ParseSectionBody(string[] lines) {
    // Starting from the full empty table means levels or categories absent from the saved rows
    // still get an entry.
    InitEmptyStats();
    // Replaced by the header's version before any row is parsed, since the first non-empty line
    // always sets it.
    PModGameplay.VERSION v = PModGameplay.VERSION.v0_3_0;

    // Counts non-empty lines; the first one is the header, not a stat.
    int numStats = 0;
    for(int i = 0; i < lines.Length; i++) {
      string line = lines[i];
      if(line.Length == 0) {
        continue;
      }

      numStats += 1;

      if(numStats == 1) {
        v = ILStat.HeaderRowVersion(line);
        continue;
      }

      ILStat saved  = ILStat.FromRowString(lines[i], v);
      // A saved row whose id matches no entry in the current table is dropped. A repeated id
      // overwrites the earlier row.
      int idx       = stats.FindIndex(stat => stat.id.Equals(saved.id));
      if(idx >= 0) {
        stats[idx] = saved;
      }
    }
  }

  private void TryV01Migration() {
    // Uses the same parser as the save file. The old file is renamed rather than deleted, and only
    // once parsing has returned without throwing.
    ParseSectionBody(File.ReadAllLines(V01_FILE_PATH));
    File.Move(V01_FILE_PATH, V01_MOVED_FILE_PATH);
  }

  private void InitEmptyStats() {
    stats = new List<ILStat>();
    // Rows are grouped by category in CATEGORY_ORDER, and within each category they follow
    // rtaLevels. For example, 2 categories and the 10 levels give 20 entries.
    foreach(CATEGORY_TAG category in ILCategory.CATEGORY_ORDER) {
      foreach(DefineEnum.GAMEINFO_MIS mis in rtaLevels) {
        stats.Add(ILStat.New(new IL_ID(mis, category)));
      }
    }
  }

  //
  // UI stuff

  private StartsMover startsMover    = null;
  private EarchObject selectedEarchObject  = null;
  /// <summary>
  /// Empty until the first recorded attempt, and while empty SumOfILsString shows no comparison.
  /// </summary>
  private string oldSumOfILs = "";

  public void AfterOverworldStarts(StartsMover startsMover) {
    this.startsMover = startsMover;
    WriteSumOfILsUI();
  }

  public void OnEarchObjectEnter(EarchObject earchObject) {
    this.selectedEarchObject = earchObject;
    // The detail uses the entered object's mission and whatever category is current at that
    // moment.
    WriteEarchDetailString(new IL_ID(earchObject.missionNo, gameplay.CurrentCategory()));
  }

  public void OnEarchObjectExit() {
    this.selectedEarchObject = null;
  }

  public void OnRequestCategoryChange() {
    WriteSumOfILsUI();
    // The detail box is refreshed only while an object is selected, because its level comes from
    // that object.
    if(selectedEarchObject != null) {
      WriteEarchDetailString(new IL_ID(this.selectedEarchObject.missionNo, gameplay.CurrentCategory()));
    }
  }

  private void WriteSumOfILsUI() {
    // There is nothing to draw until AfterOverworldStarts has stored the StartsMover.
    if(this.startsMover == null) { return; }

    Text title_text = this.startsMover._uiCommon._text_title;
    title_text.text = SumOfILsString(gameplay.CurrentCategory());
  }

  private void WriteEarchDetailString(IL_ID id) {
    if(this.startsMover == null) { return; }

    Text texts_text = this.startsMover._uiCommon._text_contentDetail;
    Text title_text = this.startsMover._uiCommon._text_title;

    CATEGORY_TAG category = gameplay.CurrentCategory();
    texts_text.text = EarthDetailString(id);

    // These child paths under the title's parent must exist. Find returns null otherwise, and
    // reading transform from it throws.
    Vector3 moonModeTextPos = title_text.transform.parent.Find("go_earchUI/GO_moonMode/Text_moon").transform.position;
    Vector3 r1GoTextPos = title_text.transform.parent.Find("go_earchUI/Text_R1>>").transform.position;
    Vector3 titleTextPos = title_text.transform.position;

    // between the moon mode text and the R1 text, horizontally.
    // between the moon mode text and the title text, vertically.
    Vector3 newPos = new Vector3(
      0.4f * moonModeTextPos.x + 0.6f * r1GoTextPos.x,
      (moonModeTextPos.y + titleTextPos.y) / 2f,
      titleTextPos.z
    );

    // For example, with the moon text at x=0 and the R1 text at x=100, the box lands at x=60,
    // nearer the R1 text.
    texts_text.transform.position = newPos;
    // Overflow lets multi-line detail text extend vertically instead of being cut, and centring
    // keeps it around the computed point.
    texts_text.verticalOverflow   = VerticalWrapMode.Overflow;
    texts_text.alignment          = TextAnchor.MiddleCenter;
  }

  //
  // Stat finding and providing

  private string SumOfILsTimeString(CATEGORY_TAG category, bool truncated = true) {
    // Sums the PB frames of every level in rtaLevels for one category. A single level with no PB,
    // or no entry, makes the result MISSING_PB_STR.
    int total            = 0;
    string totalTimeStr  = ILStat.MISSING_PB_STR;
    bool missingPB       = false;

    foreach(DefineEnum.GAMEINFO_MIS mis in rtaLevels) {
      ILStat maybeStat = FindILStat(new IL_ID(mis, category));
      if(maybeStat == null || !maybeStat.HasPB()) {
        missingPB = true;
        break;
      }
      // Truncation drops each level's leftover frames below a second, so 95 frames counts as 90,
      // and summing truncated parts keeps the total consistent with each shown time.
      total += truncated ? maybeStat.pbFrames - (maybeStat.pbFrames % StringHelper.FRAMES_PER_SECOND) : maybeStat.pbFrames;
    }

    if(!missingPB) {
      totalTimeStr = StringHelper.ConvertFramesToString(total, ignoreMilliseconds: false);
      // When truncating, the last three characters of the formatted time are dropped. At that
      // point the total is already a whole number of seconds.
      totalTimeStr = truncated ? totalTimeStr.Substring(0, totalTimeStr.Length - 3) : totalTimeStr;
    }

    return totalTimeStr;
  }

  public string SumOfILsString(CATEGORY_TAG category, bool truncated = true) {
    string outStr        = StringHelper.GetLocalString("PMOD_001") + " = ";
    string totalTimeStr  = this.SumOfILsTimeString(category, truncated);

    // The comparison shows only when a recording has stored a snapshot, the sum has changed, and
    // the snapshot is for the category being shown. For example, if the sum moves from A to B, the
    // title reads B in DELTA_GREEN followed by (A) in grey.
    if(oldSumOfILs != "" && oldSumOfILs != totalTimeStr && category == this.oldCategory) {
      string deltaTimeStr = StringHelper.AddColor(StringHelper.DELTA_GREEN, totalTimeStr);
      string prevTimeStr  = StringHelper.AddColor("grey", $"({oldSumOfILs})");
      outStr = outStr + $"{deltaTimeStr} {prevTimeStr}";
    } else {
      outStr += totalTimeStr;
    }

    return outStr;
  }

  private ILStat FindILStat(IL_ID id) {
    // Linear search by id that returns null when the id is not in the table; the callers below
    // treat that as having no PB.
    int idx = this.stats.FindIndex(stat => stat.id.Equals(id));
    return (idx >= 0 ? this.stats[idx] : null);
  }

  //
  // Recording, etc

  public bool IsPB(IL_ID id, int frames) {
    ILStat maybeStat = FindILStat(id);
    return (maybeStat != null && maybeStat.IsPB(frames));
  }

  public void RecordEarlyExit(IL_ID id, GameTime gameTime) {
    ILStat maybeStat = FindILStat(id);
    if(maybeStat != null) {
      // The sum is captured before the stat changes so the title can compare old and new. The save
      // file is rewritten on every recorded exit.
      this.oldSumOfILs  = SumOfILsTimeString(id.category);
      this.oldCategory  = id.category;
      maybeStat.RecordEarlyExit(gameTime);
      WriteSaveFile();
    }
  }


  public bool RecordCompletedAttempt(IL_ID id, GameTime gameTime) {
    ILStat maybeStat  = FindILStat(id);
    bool isRecord     = false;
    if(maybeStat != null) {
      // Same snapshot as for an early exit. When the id has no entry, nothing is recorded or saved
      // and the method returns false.
      this.oldSumOfILs  = SumOfILsTimeString(id.category);
      this.oldCategory  = id.category;

      isRecord = maybeStat.RecordCompletedAttempt(gameTime);
      WriteSaveFile();
    }

    return isRecord;
  }

  //
  // Reading ILs

  public bool HasPB(IL_ID id) {
    ILStat maybeStat = FindILStat(id);
    return (maybeStat != null && maybeStat.HasPB());
  }

  public string PBString(IL_ID id) {
    ILStat maybeStat  = FindILStat(id);
    // An unknown id yields MISSING_PB_STR rather than null.
    return maybeStat == null ? ILStat.MISSING_PB_STR : maybeStat.PBString();
  }

  public string EarthDetailString(IL_ID id) {
    ILStat maybeStat = FindILStat(id);
    // An unknown id yields an empty detail string.
    return maybeStat == null ? "" : maybeStat.EarthDetailString();
  }
}
