/*
 * Polls a fixed table of function keys every frame and runs the matching handler: F10 toggles the
 * game's FPS display, and F2 to F7 are debug keys. In the move mode, F2/F3 and F4/F5 shift the
 * static movedTransform by dist along x and y, and F6/F7 change dist. In the dims mode, F2 to F5
 * change h and w instead, while F6 and F7 do nothing. The movedTransform must be assigned
 * elsewhere before F2 to F5 are used in move mode.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


class PModGlobalHotkeys : SingletonMonoBehaviour<PModGlobalHotkeys> {
  public Dictionary<KeyCode, Action> hotkeyHandlers;

  public PModGlobalHotkeys() :base() {
    // Each key maps to exactly one handler, and Update checks every entry each frame.
    this.hotkeyHandlers = new Dictionary<KeyCode, Action> {
      { KeyCode.F2, DebugOnF2 },
      { KeyCode.F3, DebugOnF3 },
      { KeyCode.F4, DebugOnF4 },
      { KeyCode.F5, DebugOnF5 },
      { KeyCode.F6, DebugOnF6 },
      { KeyCode.F7, DebugOnF7 },
      { KeyCode.F10, OnF10 },
    };
  }

  //
  // overriding hotkeys

  public void Update() {
    foreach(KeyValuePair<KeyCode, Action> entry in this.hotkeyHandlers) {
      // GetKeyDown is true only in the frame the key goes down, so holding a key runs its handler
      // once.
      if(Input.GetKeyDown(entry.Key)) {
        entry.Value();
      }
    }

  }

  public void OnF10() {
    GameDebug.canDisplayFPS = !GameDebug.canDisplayFPS;
  }

  //
  // debug keys
  public static Transform movedTransform    { get; set; } = null;
  private Transform GetMovedTransform() { return PModGlobalHotkeys.movedTransform; }

  private void MoveTransform(float x, float y, float z) {
    Transform focus = GetMovedTransform();
    // Translate with three floats moves along the transform's own local axes by default, so the
    // logged world position may change on other axes too.
    focus.Translate(x, y, z);
    PModDebug.DebugLog("new position: " + focus.position);
  }

  private void UpdateDims(int dh, int dw) {
    this.h += dh;
    this.w += dw;
    PModDebug.DebugLog("new dims: " + this.h + ", " + this.w);
  }

  enum DEBUG_MODE { MOVE_TRANSFORM, MOVE_DIMS }
  DEBUG_MODE mode = DEBUG_MODE.MOVE_TRANSFORM;
  /// <summary>
  /// Step size for moves. F6 and F7 change it by 1 with no bound, so it can reach zero or negative
  /// values, which reverse each direction.
  /// </summary>
  int dist = 10;
  int h = 20;
  int w = 20;

  private void DebugOnF2() {
    switch(this.mode) {
      case DEBUG_MODE.MOVE_TRANSFORM:
        MoveTransform(dist, 0, 0);
        break;
      case DEBUG_MODE.MOVE_DIMS:
        UpdateDims(1, 0);
        break;
    }
  }

  private void DebugOnF3() {
    switch(this.mode) {
      case DEBUG_MODE.MOVE_TRANSFORM:
        MoveTransform(-dist, 0, 0);
        break;
      case DEBUG_MODE.MOVE_DIMS:
        UpdateDims(-1, 0);
        break;
    }
  }

  private void DebugOnF4() {
    switch(this.mode) {
      case DEBUG_MODE.MOVE_TRANSFORM:
        MoveTransform(0, dist, 0);
        break;
      case DEBUG_MODE.MOVE_DIMS:
        UpdateDims(0, 1);
        break;
    }
  }

  private void DebugOnF5() {
    switch(this.mode) {
      case DEBUG_MODE.MOVE_TRANSFORM:
        MoveTransform(0, -dist, 0);
        break;
      case DEBUG_MODE.MOVE_DIMS:
        UpdateDims(0, -1);
        break;
    }
  }

  private void DebugOnF6() {
    switch(this.mode) {
      case DEBUG_MODE.MOVE_TRANSFORM:
        this.dist += 1;
        break;
    }

  }

  private void DebugOnF7() {
    switch(this.mode) {
      case DEBUG_MODE.MOVE_TRANSFORM:
        this.dist -= 1;
        break;
    }
  }
}
