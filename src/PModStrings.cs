/*
 * Holds the mod's own text by string id, in English and, for some ids, Japanese, for lookup by id
 * and language number. A ConstString returns a fixed translation. A DynamicString first resolves
 * other ids from the same table and passes them to a function that builds the text at call time;
 * here that shows the current level's PB in the overworld info box. Those functions read static
 * fields that only OnModInit sets, so dynamic strings must not be requested before it runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;


public class PModStrings: SingletonMonoBehaviour<PModStrings> {
  /// <summary>
  /// Static so that DynamicString, a nested class with no reference to the table, can resolve its
  /// root ids.
  /// </summary>
  private static PModStrings self;
  private static PModGameplay gameplay;
  private static ILCategoryManager categoryManager;
  private static PBManager pbManager;

  private Dictionary<string, PModString> STRINGS;

  public PModStrings() {
    this.STRINGS = new Dictionary<string, PModString> {
      // general
      { "PMOD_001",               new ConstString("Sum of ILs", "ベストタイムの合計") },
      { "PMOD_002",               new ConstString("completions") },
      { "PMOD_003",               new ConstString("attempts") },
      { "PMOD_004",               new ConstString("time played") },

      // game hud
      { "PMOD_005",               new ConstString("Try to beat ") },
      { "PMOD_006",               new ConstString("Just try your best.") },

      { "PMOD_007",               new ConstString("No splits saved yet.") },
      { "PMOD_008",               new ConstString("This stage has no splits.") },

      { "PMOD_009", new ConstString("Any%") },
      { "PMOD_010", new ConstString("Any% (no boost)") },

      { "PMOD_011",               new ConstString("DQ") },

      // overworld info box
      { "KG_O_MSC_006", new DynamicString(new string[]{"PMOD_005", "PMOD_006"}, (string[] roots) => {
        // roots[0] and roots[1] are the resolved PMOD_005 and PMOD_006 texts, in the order of the
        // id array above.
        IL_ID id      = gameplay.CurrentILID();
        return pbManager.HasPB(id) ? (roots[0] + "{#6}" + pbManager.PBString(id) + "{#0}.") : roots[1];
      })},
    };
  }

  public void OnModInit() {
    gameplay         = SingletonMonoBehaviour<PModGameplay>.Instance;
    pbManager        = SingletonMonoBehaviour<PBManager>.Instance;
    categoryManager  = SingletonMonoBehaviour<ILCategoryManager>.Instance;
    self             = this;
  }

  public interface PModString { string GetLocaliseText(int lang); }
  public class DynamicString : PModString {
    private string[] rootIds;
    private Func<string[], string> generator;

    public DynamicString(string[] rootIds, Func<string[], string> generator) {
      this.generator  = generator;
      this.rootIds    = rootIds;
    }

    public string GetLocaliseText(int lang) {
      // Each root id is looked up in the same language before the generator runs.
      return generator(rootIds.Select(id => PModStrings.self.GetString(id, lang)).ToArray());
    }
  }

  public class ConstString : PModString {
    private Dictionary<int, string> translations = new Dictionary<int, string>();

    public ConstString(string en) {
      AddTranslation(DefineEnum.LANGUAGE.ENGLISH, en);
    }

    public ConstString(string en, string jp) {
      AddTranslation(DefineEnum.LANGUAGE.ENGLISH, en);
      AddTranslation(DefineEnum.LANGUAGE.JAPANESE, jp);
    }

    public string GetLocaliseText(int lang) {
      // A language with no entry falls back to the entry stored under key 1. Strings built with
      // the one-argument constructor hold only the ENGLISH entry.
      return translations.TryGetValue(lang, out string val) ? val : translations[1];
    }

    private void AddTranslation(DefineEnum.LANGUAGE lang, string str) {
      // Dictionary.Add throws on a repeated language, so each language can be set only once.
      translations.Add((int) lang, str);
    }
  }

  public bool HasStringId(string id) {
    return STRINGS.ContainsKey(id);
  }

  public string GetString(string id, int lang) {
    // An unknown id throws KeyNotFoundException, and HasStringId lets callers check first.
    return STRINGS[id].GetLocaliseText(lang);
  }
}
