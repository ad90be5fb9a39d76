using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

class ILSplitsTimer
{
    // Helpers
    static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
    static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

    // Comparison-related state -- meta
    const int MAX_DELTA_FRAMES_SHOWN = 120;
    static GameObject deltaObj;
    static Text textTimeDelta;
    int deltaShownDuration = 0;

    //Timer-related static fields
    static Vector3 underTimerPosition;
    static Vector3 midscreenPosition;
    static Vector3 underSizePosition;

    public SplitCondition[] splits;
    public GameTime[] comparisonTimes;
    public int numComparisonTimes;
    public GameTime[] currentTimes;
    public int nextSplitIdx;

    /// <summary>
    /// Must run before any Init or tick, because OnSplit and UpdateDeltaText use the static delta
    /// object.
    /// </summary>
    public static void InitTextTimeDelta()
    {
        Transform timerTransform = gWork.manGame.hudController.transform.Find("GameTimer");
        Text dummyText = gWork.textTimeTarget[1];

        deltaObj = new GameObject("DeltaText");
        deltaObj.transform.parent = timerTransform;
        textTimeDelta = deltaObj.AddComponent<Text>();
        gameplay.CopyTextProps(dummyText, textTimeDelta);
        textTimeDelta.alignment = TextAnchor.MiddleRight;

        // Shadow for lower contrast between text and background -- essentially a slightly bigger behind version
        Shadow shadow = deltaObj.AddComponent<Shadow>();
        shadow.effectColor = new Color(0f, 0f, 0f, 1f);
        shadow.effectDistance = new Vector2(2f, -4f);

        // Fixed screen coordinates; only the under-timer position is applied here.
        underTimerPosition = new Vector3(320.2f, -1979f, dummyText.transform.position.z);
        midscreenPosition = new Vector3(280f, -2011f, dummyText.transform.position.z);
        underSizePosition = new Vector3(249f, -1982f, dummyText.transform.position.z);

        textTimeDelta.transform.position = underTimerPosition;
        deltaObj.SetActive(false);
    }

    public void Init(SplitCondition[] splits, GameTime[] _comparisonTimes)
    {
        this.splits = splits;
        int numSplits = splits.Length;

        // Init time container arrays
        currentTimes = new GameTime[numSplits];
        for (int i = 0; i < numSplits; i++) { currentTimes[i] = null; }
        // Sized to the number of splits. A saved comparison that is longer than the split list
        // would overflow CopyTo.
        comparisonTimes = new GameTime[numSplits];
        if (_comparisonTimes != null)
        {
            _comparisonTimes.CopyTo(comparisonTimes, 0);
            // Records how many comparison entries are real, so later splits show no delta.
            numComparisonTimes = _comparisonTimes.Length;
        } else
        {
            numComparisonTimes = 0;
        }
        
        // Init flag
        nextSplitIdx = 0;
    }

    // Checks for splits that have been obtained this physics tick.
    public void AfterPhysicsTick()
    {
        UpdateDeltaText();
        if (IsDone())
        {
            return;
        }

        // Checks only one split per tick, so two thresholds crossed in the same tick are taken on
        // consecutive ticks.
        if (splits[nextSplitIdx].ConditionMet())
        {
            OnSplit();
        }
    }

    // Have all splits in the category been recorded? (Ignores whether applicable comparison times exist)
    public bool IsDone()
    {
        return nextSplitIdx >= splits.Length;
    }

    public ILSplitTimes CurrentSplitTimes()
    {
        // Unreached splits stay null in the times array, and the table treats those as unreached.
        return splits == null ? null : new ILSplitTimes(gameplay.CurrentILID(), splits.Select((SplitCondition s) => { return s.id; }).ToArray(), currentTimes);
    }

    // Set up the timer to include timing the next split including the passed split, and display the delta if the comparison run included the passed split
    void OnSplit()
    {
        currentTimes[nextSplitIdx] = gameplay.CurrentGameTime();
        nextSplitIdx++;
        // Compared against the count after the increment. For example, with 3 comparison times,
        // splits 1 to 3 show a delta and split 4 does not.
        if (nextSplitIdx <= numComparisonTimes) // Only display delta if comparison exists
        {
            deltaObj.SetActive(true);
            deltaShownDuration = 0;
            textTimeDelta.text = StringHelper.ConvertFramesToDelta(LastDelta());
        }
    }

    // Make deltas disappear after a while if one is shown
    void UpdateDeltaText()
    {
        if (deltaObj.activeSelf)
        {
            deltaShownDuration++;
            if (deltaShownDuration > MAX_DELTA_FRAMES_SHOWN)
            {
                deltaObj.SetActive(false);
            }
        }
    }

    // But by time this is called OnSplit will have already been advanced, and it actually already have been set up to check the next split.
    // Thus we need to offset to get the times for the actual split
    int LastDelta()
    {
        // ControlDelta uses the control-frame difference between this run and the comparison run.
        return currentTimes[nextSplitIdx - 1].ControlDelta(comparisonTimes[nextSplitIdx - 1]);
    }
}
