/*
 * Stores several managers' data in one text file made of named sections. Each section is a header
 * followed by body lines from a SaveFileSectionManager; the header is the section name between two
 * rows of '=' of the same length. PBManager, ILSavedSplits and PBHistoryManager supply the PBS,
 * SPLITS and PB_HISTORY sections. OnModInit loads the file, or initialises every section if it is
 * missing or unreadable, and then rewrites it. After that, any manager may call WriteSaveFile to
 * rewrite the whole file from all sections.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;


class PModSave: SingletonMonoBehaviour<PModSave> {
  //
  // manage save file generation/loading

  public interface SaveFileSectionManager {
    // called if a save file exists but does not have a section
    void InitNewSection();
    /// <summary>
    /// Receives the lines between one header and the next, including blank ones; only a line
    /// starting with '=' ends a body.
    /// </summary>
    void ParseSectionBody(string[] bodyLines);
    string ToSectionBody();
  }

  public const string SAVE_FILE_PATH = "practice-mod-save.txt";
  public const string DEBUG_SAVE_FILE_PATH = "DEBUG-practice-mod-save.txt";
  public const string CORRUPTED_SAVE_PATH = "CORRUPTED-SAVE-BACKUP.txt";
  /// <summary>
  /// A body line must not start with this character, or loading takes it as the next section's
  /// header.
  /// </summary>
  public const char SECTION_HEADER_MARKER = '=';

  enum SECTION { PBS, SPLITS, PB_HISTORY }
  /// <summary>
  /// Order of sections when writing, and when checking which ones were missing.
  /// </summary>
  private SECTION[] sectionOrder = new SECTION[] { SECTION.PBS, SECTION.SPLITS, SECTION.PB_HISTORY };
  private Dictionary<SECTION, SaveFileSectionManager> sectionManagers;

  public string SaveFilePath() {
    // All reads and writes use DEBUG_SAVE_FILE_PATH; SAVE_FILE_PATH is only read in the
    // constructor.
    return DEBUG_SAVE_FILE_PATH;
  }

  public PModSave() {
    // Copies an existing save to the path in use, but only when that copy does not exist yet, so
    // later runs keep their own data.
    if(File.Exists(SAVE_FILE_PATH) && !File.Exists(DEBUG_SAVE_FILE_PATH)) {
      File.Copy(SAVE_FILE_PATH, DEBUG_SAVE_FILE_PATH);
    }

    this.sectionManagers  = new Dictionary<SECTION, SaveFileSectionManager>();
    this.sectionManagers.Add(SECTION.PBS, SingletonMonoBehaviour<PBManager>.Instance);
    this.sectionManagers.Add(SECTION.SPLITS, SingletonMonoBehaviour<ILSavedSplits>.Instance);
    this.sectionManagers.Add(SECTION.PB_HISTORY, SingletonMonoBehaviour<PBHistoryManager>.Instance);
  }

  public void OnModInit() {
    if(!LoadSaveFile()) {
      InitNewSave();
    }
    // Writing even after a successful load brings the file to the current format, including any
    // sections that were just initialised.
    WriteSaveFile();
  }

  private string SectionString(SECTION section) {
    string h0        = section.ToString();
    // For example, PBS produces the lines ===, PBS and ===, then an empty line, then the body.
    string h1        = new string(SECTION_HEADER_MARKER, h0.Length);
    string header    = $"{h1}\n{h0}\n{h1}\n";
    string bodyText  = sectionManagers[section].ToSectionBody();
    return $"{header}\n{bodyText}\n";
  }

  public override string ToString() {
    // Sections are joined with an extra newline, and load skips the blank lines this leaves.
    return String.Join("\n", sectionOrder.Select(SectionString).ToArray());
  }

  public void WriteSaveFile() {
    // Passing false overwrites the file instead of appending.
    StreamWriter writer = new StreamWriter(SaveFilePath(), false);
    writer.Write(ToString());
    writer.Close();
  }

  private SECTION ReadSectionHeader(StreamReader reader) {
    reader.ReadLine();    // skip =====
    string sectionName = reader.ReadLine();
    reader.ReadLine();    // skip =====
    // Enum.Parse throws on an unknown name, which LoadSaveFile handles as a corrupted file.
    return (SECTION) Enum.Parse(typeof(SECTION), sectionName);
  }

  private string[] ReadSectionBodyLines(StreamReader reader) {
    List<string> bodyLines = new List<string>();

    // Peek shows the first character of the next line, so the body ends at the end of the file or
    // at a line starting with '='.
    while(!reader.EndOfStream && reader.Peek() != SECTION_HEADER_MARKER) {
      bodyLines.Add(reader.ReadLine());
    }

    return bodyLines.ToArray();
  }

  private bool LoadSaveFile() {
    string path = SaveFilePath();
    if(!File.Exists(path)) {
      return false;
    }

    StreamReader reader = new StreamReader(path);
    try {
      Dictionary<SECTION, bool> sectionHeaders = new Dictionary<SECTION, bool>();
      while(!reader.EndOfStream) {
        // skip empty lines
        if(reader.Peek() == '\n') {
          // Blank lines between sections are consumed one newline at a time.
          reader.Read();
        // start new section
        } else {
          SECTION section       = ReadSectionHeader(reader);
          string[] bodyLines    = ReadSectionBodyLines(reader);

          sectionManagers[section].ParseSectionBody(bodyLines);
          // Adding the same section twice throws, so a file with a repeated section counts as
          // corrupted.
          sectionHeaders.Add(section, true);
        }
      }

      // checks that a section correctly initializes data from an old save file
      foreach(SECTION section in this.sectionOrder) {
        if(!sectionHeaders.ContainsKey(section)) {
          sectionManagers[section].InitNewSection();
        }
      }

      return true;

    } catch(Exception exc) {
      PModDebug.DebugLog("\n\nerror reading save file:\n" + exc.ToString());
      // After the backup, OnModInit re-initialises every section, including any parsed before the
      // error, and overwrites the file.
      BackupCorruptedSave();
      return false;

    } finally {
      reader.Close();
    }
  }

  public void BackupCorruptedSave() {
    // A backup from an earlier corruption is replaced.
    File.Copy(SaveFilePath(), "CORRUPTED-SAVE.txt", true);
  }

  public void InitNewSave() {
    // Each manager starts its section from scratch, in sectionOrder.
    foreach(SECTION section in this.sectionOrder) {
      sectionManagers[section].InitNewSection();
    }
  }

}
