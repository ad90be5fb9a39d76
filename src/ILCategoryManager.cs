/*
 * Keeps the current category, starting at ANY, and moves to the next one in
 * ILCategory.CATEGORY_ORDER on each change request. AfterPhysicsStart marks a run as begun. Each
 * tick then writes the current category's validity and completion into PModGameplay's RunState.
 * The next overworld start records that run once in PBManager, either as a completed attempt or as
 * an early exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the current category, feeds its rules to the run's state, and records each run in the PB
/// manager once the overworld starts again.
/// </summary>
class ILCategoryManager : SingletonMonoBehaviour<ILCategoryManager>
{
    PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
    PBManager pbManager = SingletonMonoBehaviour<PBManager>.Instance;

    public Dictionary<CATEGORY_TAG, ILCategory> categories = new Dictionary<CATEGORY_TAG, ILCategory>
    {
        { CATEGORY_TAG.ANY, new ILCategoryAny() },
        { CATEGORY_TAG.NO_BOOST, new ILCategoryNoBoost() }
    };

    ILCategory current;
    bool runStarted = false;

    public ILCategoryManager()
    {
        current = categories[CATEGORY_TAG.ANY];
    }

    public CATEGORY_TAG CurrentCategory()
    {
        return current.GetCategoryTag();
    }

    public void OnRequestCategoryChange()
    {
        int idx = Array.IndexOf(ILCategory.CATEGORY_ORDER, current.GetCategoryTag());
        // Wraps round: from ANY at index 0, (0 + 1) % 2 = 1 gives NO_BOOST; from NO_BOOST, (1 + 1)
        // % 2 = 0 gives ANY again.
        current = categories[ILCategory.CATEGORY_ORDER[(idx + 1) % ILCategory.CATEGORY_ORDER.Length]];
    }

    public void AfterPhysicsStart()
    {
        runStarted = true;
    }

    public void AfterPhysicsTick()
    {
        RunState runState = gameplay.CurrentRunState();
        runState.UpdateValidity(current.CheckValidity());
        runState.UpdateCompleted(current.CheckCompleted());
    }

    public void AfterOverworldStarts(StartsMover startsMover)
    {
        // An overworld start with no run since the last one records nothing, so each run is
        // counted only once.
        if (!runStarted)
        {
            return;
        }
        runStarted = false;

        RunState runState = gameplay.CurrentRunState();
        IL_ID id = gameplay.CurrentILID();
        // A completed run that was disqualified is recorded as an early exit at the current game
        // time, not as a completion.
        if (runState.completed && !runState.dq)
        {
            pbManager.RecordCompletedAttempt(id, runState.clearTime);
        }
        else
        {
            pbManager.RecordEarlyExit(id, gameplay.CurrentGameTime());
        }
    }
}
