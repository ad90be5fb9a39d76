using System;


/// <summary>
/// Owns the PB_HISTORY save section: keeps its body as read and writes it back unchanged.
/// </summary>
class PBHistoryManager: SingletonMonoBehaviour<PBHistoryManager>, PModSave.SaveFileSectionManager {
  private string body = "";

  public void InitNewSection() {
    this.body = "";
  }

  public void ParseSectionBody(string[] bodyLines) {
    // The blank lines that the save file puts around a body are not part of it.
    this.body = String.Join("\n", bodyLines).Trim('\n');
  }

  public string ToSectionBody() {
    return this.body;
  }
}
