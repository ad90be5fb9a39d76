/*
 * Passes game events on to the mod's managers in a fixed order. The first AfterOverworldStarts
 * call loads or creates the save, sets up the string table and caches the other singletons. Every
 * other handler uses those cached fields, so none may run before that first call. Several hooks
 * have empty bodies.
 */
using UnityEngine;


class PModHandlers : SingletonMonoBehaviour<PModHandlers> {
  private bool didInit = false;

  private PBManager pbManager;
  private ILSplitsManager splitsManager;
  private PModGlobalHotkeys globalHotkeys;
  private PModGameplay gameplay;
  private PModSave save;
  private PModStrings strings;
  private ILCategoryManager categoryManager;

  public void AfterOverworldStarts(StartsMover startsMover) {
    if(!this.didInit) {
      // didInit is set only after OnModInit returns, so if it throws, the next overworld start
      // tries again.
      OnModInit(startsMover);
      this.didInit = true;
    }
    // Runs on every overworld start, after the one-time setup on the first.
    splitsManager.AfterOverworldStarts(startsMover);
    categoryManager.AfterOverworldStarts(startsMover);
    pbManager.AfterOverworldStarts(startsMover);
  }

  private void OnModInit(StartsMover startsMover) {
    this.save           = SingletonMonoBehaviour<PModSave>.Instance;
    // Save loading comes first so PBManager and the other section managers hold parsed data before
    // any UI reads them.
    this.save.OnModInit();

    this.strings        = SingletonMonoBehaviour<PModStrings>.Instance;
    // PModStrings fills its static references here, and its dynamic strings depend on them.
    this.strings.OnModInit();

    this.pbManager       = SingletonMonoBehaviour<PBManager>.Instance;
    this.splitsManager   = SingletonMonoBehaviour<ILSplitsManager>.Instance;
    this.globalHotkeys   = SingletonMonoBehaviour<PModGlobalHotkeys>.Instance;
    this.gameplay        = SingletonMonoBehaviour<PModGameplay>.Instance;
    this.categoryManager = SingletonMonoBehaviour<ILCategoryManager>.Instance;
  }


  public void OnRequestCategoryChange() {
    categoryManager.OnRequestCategoryChange();
    splitsManager.OnRequestCategoryChange();
    pbManager.OnRequestCategoryChange();
  }


  public void OnOverworldPlanetChange(StartsMover startsMover, StartsMover.STAR_KIND starKind) {
    splitsManager.OnOverworldPlanetChange(startsMover, starKind);
  }


  public void OnEarchObjectEnter(EarchObject earchObject) {
    splitsManager.OnEarchObjectEnter(earchObject);
    pbManager.OnEarchObjectEnter(earchObject);
  }


  public void OnEarchObjectExit(EarchObject earchObject) {
    splitsManager.OnEarchObjectExit(earchObject);
    pbManager.OnEarchObjectExit();
  }

  public void OnOverworldMissionSelection(DefineEnum.GAMEINFO_MIS mission) {
    splitsManager.OnOverworldMissionSelection(mission);
  }


  public void AfterPhysicsStart() {
    // Gameplay is notified first when physics starts but last after each tick.
    gameplay.AfterPhysicsStart();
    splitsManager.AfterPhysicsStart();
    categoryManager.AfterPhysicsStart();
  }

  public void AfterPhysicsStop() {}


  public void AfterPhysicsTick() {
    splitsManager.AfterPhysicsTick();
    categoryManager.AfterPhysicsTick();
    gameplay.AfterPhysicsTick();
  }

  public void OnCollectedObject(AttachableProp prop) {}

  public void OnReachedGoalSize() {
    gameplay.OnReachedGoalSize();
  }

  public void BeforeGameplayUpdate() {}

  public void AfterGameplayUpdate() {
  }
}
