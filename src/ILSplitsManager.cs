using System;
using UnityEngine;

class ILSplitsManager : SingletonMonoBehaviour<ILSplitsManager>
{

    // Helpers
    static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
    static ILSplitConditions splitConditions = SingletonMonoBehaviour<ILSplitConditions>.Instance;

    // Other objects
    ILSavedSplits savedSplits = SingletonMonoBehaviour<ILSavedSplits>.Instance;
    ILSplitsTimer timer = new ILSplitsTimer();
    ILSplitsTable table = new ILSplitsTable();

    // Timer state
    bool running, done;

    // Source of truth for what the split table currently contains
    ILSplitTimes lastAttempt = null, lastSavedComparison = null;

    /// <summary>
    /// Resets timer state for every physics start; stages without split conditions leave running
    /// false and a timer without splits, so ticks do nothing and no split times are recorded.
    /// </summary>
    public void AfterPhysicsStart()
    {
        running = false;
        done = false;
        IL_ID id = gameplay.CurrentILID();

        SplitCondition[] splits = splitConditions.GetSplitConditions(id);
        if (splits == null)
        {
            timer = new ILSplitsTimer();
            return;
        }

        ILSplitTimes savedSplits = this.savedSplits.GetSavedSplitTimes(id);
        // With no saved run, an empty comparison array means no deltas are shown.
        GameTime[] comparisonTimes = (savedSplits == null ? new GameTime[]{} : savedSplits.times);
        running = true;
        done = false;
        ILSplitsTimer.InitTextTimeDelta();
        timer.Init(splits, comparisonTimes);
    }

    public void AfterPhysicsTick()
    {
        if (running)
        {
            timer.AfterPhysicsTick();
            // done makes OnDone fire only once per run, even though IsDone stays true.
            if (!done && timer.IsDone())
            {
                OnDone();
            }
        }
    }

    public void OnDone()
    {
        done = true;
    }

    //UI & Save-Related
    public void AfterOverworldStarts(StartsMover startsMover)
    {
        // Set up visible Split Table
        table.AfterOverworldStarts(startsMover);

        // Check for saved Split Times
        IL_ID id = gameplay.CurrentILID();
        var savedSplits = this.savedSplits.GetSavedSplitTimes(id);
        ILSplitTimes justCompleted = timer.CurrentSplitTimes();
        // Null only when the timer was never initialised with splits.
        if (justCompleted == null)
        {
            return;
        }

        // Still have a complete attempt; record it (if valid) and switch to showing that actual attempt in the timer
        lastAttempt = justCompleted;
        lastSavedComparison = savedSplits;
        if (justCompleted.IsComplete())
        {
            RunState runState = gameplay.CurrentRunState();
            // A disqualified run is never saved; its DQ time is kept so the table can mark the
            // splits after it.
            if (gameplay.CurrentRunState().dq)
            {
                justCompleted.dqTime = runState.dqTime;
            }
            else
            {
                this.savedSplits.RecordSplitTimes(justCompleted);
            }
            // For a first-ever completion, the run becomes the comparison row and the "attempt"
            // column is cleared, so the table shows the run as the saved splits with no delta
            // against itself.
            if (savedSplits == null)
            {
                // Replace comparison with completed IL to produce the correct mustSplitIDs
                savedSplits = justCompleted;

                // We want the (initially null) last attempt to supersede the comparison time
                justCompleted = null;
                lastSavedComparison = justCompleted;
                lastAttempt = null;
            }
        }
        table.LoadSplits(id, justCompleted, savedSplits);
    }

    public void OnOverworldPlanetChange(StartsMover startsMover, StartsMover.STAR_KIND starKind)
    {
        table.SetVisibility(false);
    }

    public void OnEarchObjectEnter(EarchObject earchObject)
    {
        // Don't modify the reference itself
        IL_ID id = gameplay.CurrentILID();
        id.mission = earchObject.missionNo;
        LoadSplits(id);
    }

    public void OnEarchObjectExit(EarchObject earchObject)
    {
        table.SetVisibility(false);
    }

    public void OnOverworldMissionSelection(DefineEnum.GAMEINFO_MIS mission)
    {
        table.SetVisibility(false);
    }

    public void OnRequestCategoryChange()
    {
        IL_ID currID = table.LoadedILID();
        // Don't change if table is invisible or we're at the results screen
        if (table.GetVisibility() && currID != null)
        {
            LoadSplits(new IL_ID(currID.mission, gameplay.CurrentCategory()));
        }
    }

    // State should be set up so that the table should be updated to show the times for a run with this id
    private void LoadSplits(IL_ID id)
    {
        ILSplitTimes newTimes, oldTimes = null;
        // The last attempt is shown only for the exact stage and category it was run on; otherwise
        // only the saved splits are shown.
        if (lastAttempt == null || !id.Equals(lastAttempt.id))
        {
            newTimes = null;
            oldTimes = savedSplits.GetSavedSplitTimes(id);
        }
        else
        {
            newTimes = lastAttempt;
            oldTimes = lastSavedComparison;
        }
        table.LoadSplits(id, newTimes, oldTimes);
        table.SetVisibility(true);
    }
}
