/*
 * Collects per-foot reaction-time data for each condition and trial and lets the user review and
 * correct it. ConditionEnded creates or fills one ConditionRecord per condition and trial;
 * OpenCanvas auto-corrects every stored pair, pushes changed values to MCT.Variables and shows the
 * canvas. Update refreshes a label grid and per-condition averages every frame and, while the
 * pop-up is open, redraws the cursor and reaction line. A label button calls EditValue, which
 * loads one foot's curve into the shared editing fields; plot clicks change the edited time, and
 * Save, Invalidate or Restore act on that selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Virtualis;
using MCT.StateMachine;

public class ReactionTimeEditor : Singleton<ReactionTimeEditor>
{
    public Canvas canvas;
    public GameObject popUp;

    public RectTransform popUpThreshold;
    public RectTransform popUpBeforeMvt;
    public RectTransform popUpLine_cursor;
    public RectTransform popUpLine_cursor_dot;
    public RectTransform popUpLine_otherFoot;
    public Text popUpLine_cursor_time;
    public RectTransform popUpLine_reactionTime;
    public Text popUpLine_reactionTime_time;
    public UILineRenderer popUpRenderer;
    public UILineRenderer popUpRenderer_positions;
    public UILineRenderer popUpRenderer_otherFoot;
    public List<ConditionRecord> conditionRecords = new();
    public MouseRelativePosition mouse;
    public List<Text> reactionTimeLabels = new();
    public List<Text> reactionTimeAvgLabels = new();

    // Current editing values
    private int _c;
    /// <summary>
    /// With _c and _right, identifies the record last opened by EditValue; Save, Invalidate and
    /// Restore act on whatever these hold.
    /// </summary>
    private int _t;
    private bool _right;
    /// <summary>
    /// Divisors that map times and velocities into 0–1 anchor space in the pop-up; EditValue
    /// replaces these starting values.
    /// </summary>
    private float _maxTime = 1;
    private float _maxVelocity = 1;
    private float _triggerVelocity = 0.05f;
    /// <summary>
    /// Edited reaction time in seconds after Pretesting.Duration; plot positions add that duration
    /// back before dividing by _maxTime.
    /// </summary>
    private float _reactionTime;
    private List<ConditionRecord.Record> _velocities = new();
    private float _reactionTime_otherFoot;
    private List<ConditionRecord.Record> _velocities_otherFoot = new();

    /// <summary>
    /// Returns 0 when no record exists, so missing trials read as 0 ms in labels and averages.
    /// </summary>
    private float GetReactionTime(int c, int t, bool right)
    {
        var cr = conditionRecords.Find(x => x.conditionIndex == c && x.trialIndex == t);

        if (cr == null)
            return 0;

        if (!right)
            return cr.leftComputedReactionTime;
        else
            return cr.rightComputedReactionTime;
    }
    /// <summary>
    /// Does nothing when the record does not exist.
    /// </summary>
    private void SetReactionTime(int c, int t, bool right, float value)
    {
        var cr = conditionRecords.Find(x => x.conditionIndex == c && x.trialIndex == t);

        if (cr != null)
        {
            if (right)
                cr.rightComputedReactionTime = value;
            else
                cr.leftComputedReactionTime = value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < reactionTimeLabels.Count; i++)
        {
            // Copied so each listener keeps its own label index rather than the shared loop
            // variable.
            int index = i;
            reactionTimeLabels[i].transform.parent.GetComponent<Button>().onClick.AddListener(() => EditValue(index));
            // A plot click sets the edited time from the cursor's relative x: with _maxTime 2 s
            // and Pretesting.Duration 0.5 s, x = 0.5 gives 0.5 × 2 − 0.5 = 0.5 s. Only
            // _reactionTime changes; Save stores it.
            mouse.OnClick.AddListener(() =>
            {
                _reactionTime = mouse.relativePosition.x * _maxTime - Pretesting.Duration;
                Debug.Log(string.Format("Reaction time set to {0}s", _reactionTime));
            });
        }

        canvas.gameObject.SetActive(false);
        popUp.SetActive(false);
    }

    /// <summary>
    /// One foot is valid between 30 and 220 ms inclusive; two feet agree when they differ by at
    /// most 50 ms.
    /// </summary>
    private bool IsSingleValueValid(float reactionTime) => reactionTime >= 0.03f && reactionTime <= 0.22f;
    private bool IsDoubleValuesValid(float reactionTime1, float reactionTime2) => Mathf.Abs(reactionTime1 - reactionTime2) <= 0.05f;


    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < reactionTimeLabels.Count; i++)
        {
            // Label
            int c = Mathf.FloorToInt(i / 6);
            // Six labels per condition, ordered trial 0 left, trial 0 right, trial 1 left and so
            // on: i = 7 gives condition 1, trial 0, right foot.
            int t = Mathf.FloorToInt(i / 2) % 3;
            bool right = i % 2 != 0;
            float reactionTime = GetReactionTime(c, t, right);
            float otherFootReactionTime = GetReactionTime(c, t, !right);
            bool isError = !IsDoubleValuesValid(reactionTime, otherFootReactionTime);

            reactionTimeLabels[i].text = (reactionTime * 1000f).ToString("F0");
            // The button is clickable only when a record exists; EditValue relies on this, as it
            // looks the record up without a null check.
            reactionTimeLabels[i].transform.parent.GetComponent<Button>().interactable = conditionRecords.Any(x => x.conditionIndex == c && x.trialIndex == t);
            // Orange when this foot is outside the valid range or disagrees with the other foot,
            // dark grey otherwise.
            reactionTimeLabels[i].color = (!IsSingleValueValid(reactionTime) || isError) ? new Color(0.9254902f, 0.3921569f, 0.1019608f) : new Color(0.1960784f, 0.1960784f, 0.1960784f);

            // Only the right-foot label toggles DifferentIcon on its parent, so each trial shows
            // one icon for the pair.
            if(right)
                reactionTimeLabels[i].transform.parent?.Find("DifferentIcon")?.gameObject?.SetActive(isError);
        }

        // Two average labels per condition, left then right, each the mean of trials 0–2; a
        // missing trial counts as 0.
        for (int i = 0; i < reactionTimeAvgLabels.Count; i++)
        {
            float t1 = GetReactionTime(Mathf.FloorToInt(i / 2), 0, i % 2 != 0);
            float t2 = GetReactionTime(Mathf.FloorToInt(i / 2), 1, i % 2 != 0);
            float t3 = GetReactionTime(Mathf.FloorToInt(i / 2), 2, i % 2 != 0);
            reactionTimeAvgLabels[i].text = (((t1 + t2 + t3) / 3) * 1000).ToString("F0");
        }

        // While the pop-up is open, the reaction line and cursor are repositioned every frame in
        // normalized anchor space.
        if (popUp.activeInHierarchy)
        {
            // Tabe Plot
            popUpLine_reactionTime.anchorMax = new Vector2((_reactionTime + Pretesting.Duration) / _maxTime, 1);
            popUpLine_reactionTime.anchorMin = new Vector2((_reactionTime + Pretesting.Duration) / _maxTime, 0);
            popUpLine_reactionTime_time.text = (_reactionTime * 1000f).ToString("F0") + " ms";

            // Cursor
            popUpLine_cursor.anchorMax = new Vector2(mouse.relativePosition.x, 1);
            popUpLine_cursor.anchorMin = new Vector2(mouse.relativePosition.x, 0);
            float mouseReactionTime = mouse.relativePosition.x * _maxTime - Pretesting.Duration;
            // First sample at or after the cursor time; FindIndex returns −1 when none exists,
            // which the clamp turns into 0 so sample 0 is used.
            int velocityIndex = Mathf.Clamp(_velocities.FindIndex(x => x.time >= mouseReactionTime + Pretesting.Duration), 0, _velocities.Count);
            // The reaction-time label fades as the cursor nears the reaction line: alpha is 0
            // within about 1.1 ms and reaches 1 about 111 ms away.
            popUpLine_reactionTime_time.color = new Color(0.1f, 0.5f, 0.7f, Mathf.Clamp01(Mathf.Abs((mouseReactionTime - _reactionTime) / 0.11f) - 0.01f));
            // With a previous sample available, the dot height is interpolated linearly between
            // the two samples around the cursor time.
            if(velocityIndex > 0)
            {
                float lerp = Mathf.InverseLerp(_velocities[velocityIndex - 1].time, _velocities[velocityIndex].time, mouseReactionTime + Pretesting.Duration);
                float y = Mathf.Lerp(_velocities[velocityIndex - 1].value, _velocities[velocityIndex].value, lerp) / _maxVelocity;
                popUpLine_cursor_dot.anchorMin = popUpLine_cursor_dot.anchorMax = new Vector2(0.5f, y);
            }
            else
            {
                popUpLine_cursor_dot.anchorMin = popUpLine_cursor_dot.anchorMax = new Vector2(0.5f, _velocities[velocityIndex].value / _maxVelocity);
            }
            // Shows the time of the sample found, not the exact cursor time.
            popUpLine_cursor_time.text = ((_velocities[velocityIndex].time - Pretesting.Duration) * 1000f).ToString("F0") + " ms";
        }
    }

    /// <summary>
    /// Creates the record on the first call for a condition and trial and fills only the given
    /// foot, so each foot arrives in its own call; the lists are stored by reference.
    /// </summary>
    public void ConditionEnded(int conditionIndex, int trialIndex, bool isRight, float triggerVelocity, float computedReactionTime, List<ConditionRecord.Record> records, List<System.Tuple<float, float>> positions)
    {
        var cr = conditionRecords.Find(x => x.conditionIndex == conditionIndex && x.trialIndex == trialIndex);
        if(cr == null)
        {
            cr = new ConditionRecord()
            {
                conditionIndex = conditionIndex,
                trialIndex = trialIndex,
            };
            conditionRecords.Add(cr);
        }

        if (isRight)
        {
            cr.rightTriggerVelocity = triggerVelocity;
            cr.rightComputedReactionTime = computedReactionTime;
            cr.rightVelocities = records;
            cr.rightPositions = positions;
        }
        else
        {
            cr.leftTriggerVelocity = triggerVelocity;
            cr.leftComputedReactionTime = computedReactionTime;
            cr.leftVelocities = records;
            cr.leftPositions = positions;
        }
    }

    public void EditValue(int index)
    {
        // Same label-index mapping as Update, so a button's index selects the record its label
        // shows.
        _c = Mathf.FloorToInt(index / 6);
        _t = Mathf.FloorToInt(index / 2) % 3;
        _right = index % 2 != 0;
        Debug.Log(string.Format("Edit value {0}.{1} ({2}) from {3}ms", _c, _t, _right ? "right" : "left", (GetReactionTime(_c, _t, _right) * 1000).ToString("F0")));

        // Fetch data
        var cr = conditionRecords.Find(x => x.conditionIndex == _c && x.trialIndex == _t);
        // Requires an existing record and non-empty velocity lists for both feet.
        _triggerVelocity = _right ? cr.rightTriggerVelocity : cr.leftTriggerVelocity;
        _velocities = _right ? cr.rightVelocities : cr.leftVelocities;
        // Plot height is 10% above the peak: a peak of 2.0 gives 2.2, so the peak sits at about
        // 0.91 of the height.
        _maxVelocity = Mathf.Max(_velocities.Select(x => x.value).ToArray()) * 1.1f;
        _reactionTime = _right ? cr.rightComputedReactionTime : cr.leftComputedReactionTime;
        _velocities_otherFoot = _right ? cr.leftVelocities : cr.rightVelocities;
        _reactionTime_otherFoot = _right ? cr.leftComputedReactionTime : cr.rightComputedReactionTime;
        // The time axis spans the longer of the two feet's recordings.
        _maxTime = Mathf.Max(_velocities.Last().time, _velocities_otherFoot.Last().time);
        // These write into the stored records' lists, since the fields reference them, and pin the
        // first point at x = 0.
        _velocities[0].time = 0;
        _velocities_otherFoot[0].time = 0;

        // Setup UI
        popUpBeforeMvt.anchorMax = new Vector2(Pretesting.Duration / _maxTime, 1);
        // The threshold line is hidden above 90% of the plot height; trigger 0.5 with _maxVelocity
        // 2.2 sits at about 0.23 and is shown.
        popUpThreshold.gameObject.SetActive(_triggerVelocity / _maxVelocity <= 0.9f);
        popUpThreshold.anchorMax = new Vector2(1, _triggerVelocity / _maxVelocity);
        var background = popUpThreshold.transform.Find("Background")?.GetComponent<RectTransform>();
        if (background != null)
            background.anchorMin = new Vector2(Pretesting.Duration / _maxTime, 0);
        popUpRenderer.Points = _velocities.Select(x => new Vector2(x.time / _maxTime, x.value / _maxVelocity)).ToArray();

        // Setup other foot
        float maxVelocity_other = Mathf.Max(_velocities_otherFoot.Select(x => x.value).ToArray()) * 1.1f;
        // The other foot is scaled by its own peak, so its curve height is not comparable to the
        // edited foot's.
        popUpLine_otherFoot.anchorMax = new Vector2((_reactionTime_otherFoot + Pretesting.Duration) / _maxTime, 1);
        popUpLine_otherFoot.anchorMin = new Vector2((_reactionTime_otherFoot + Pretesting.Duration) / _maxTime, 0);
        popUpRenderer_otherFoot.Points = _velocities_otherFoot.Select(x => new Vector2(x.time / _maxTime, x.value / maxVelocity_other)).ToArray();

        popUp.SetActive(true);
    }

    public void OpenCanvas()
    {
        // For each recorded condition and trial, auto-correct the pair, push only changed feet to
        // MCT.Variables, then store both values locally.
        for(int c = 0; c < MCT.Variables.ConditionCount; c++)
        {
            for(int t = 0; t < MCT.Variables.TrialCount; t++)
            {
                var cr = conditionRecords.Find(x => x.conditionIndex == c && x.trialIndex == t);
                if (cr == null)
                    continue;
                float oldLeftTime = GetReactionTime(c, t, false);
                float oldRightTime = GetReactionTime(c, t, true);
                var (newLeftTime, newRightTime) = AutoCorrectReactionTime(cr);
                if (oldLeftTime != newLeftTime)
                {
                    Debug.Log("Condition " + c + " trial " + t + " from : left = " + oldLeftTime + "ms, right = " + oldRightTime + "ms");
                    Debug.Log(" -> to left = " + newLeftTime + "ms, right = " + newRightTime + "ms");
                    Virtualis.PersistentSingleton<MCT.Variables>.Instance.EditReactionTime(c, t, false, newLeftTime);
                }
                if (oldRightTime != newRightTime)
                {
                    Debug.Log("Condition " + c + " trial " + t + " from : left = " + oldLeftTime + "ms, right = " + oldRightTime + "ms");
                    Debug.Log(" -> to left = " + newLeftTime + "ms, right = " + newRightTime + "ms");
                    Virtualis.PersistentSingleton<MCT.Variables>.Instance.EditReactionTime(c, t, true, newRightTime);
                }
                SetReactionTime(c, t, false, newLeftTime);
                SetReactionTime(c, t, true, newRightTime);
            }
        }

        canvas.gameObject.SetActive(true);
    }

    public void Invalidate()
    {
        // Invalidate and Restore only forward the current selection to MCT.Variables; the local
        // record and labels stay unchanged.
        Virtualis.PersistentSingleton<MCT.Variables>.Instance.RemoveReactionTime(_c, _t, _right);
    }
    public void Restore()
    {
        Virtualis.PersistentSingleton<MCT.Variables>.Instance.RestoreReactionTime(_c, _t, _right);
    }

    public void Save()
    {
        // Writes the edited value to the local record and to MCT.Variables; requires the record
        // selected by EditValue to exist.
        var cr = conditionRecords.Find(x => x.conditionIndex == _c && x.trialIndex == _t);
        if (_right)
            cr.rightComputedReactionTime = _reactionTime;
        else
            cr.leftComputedReactionTime = _reactionTime;

        Virtualis.PersistentSingleton<MCT.Variables>.Instance.EditReactionTime(_c, _t, _right, _reactionTime);
    }

    /// <summary>
    /// When the feet differ by more than 50 ms, one foot is kept and the other is re-estimated near
    /// it. Both valid: the earlier wins; only one valid: that one; neither valid: isLeft stays
    /// false and right is kept.
    /// </summary>
    private (float, float) AutoCorrectReactionTime(ConditionRecord cr)
    {
        float leftTime = cr.leftComputedReactionTime;
        float rightTime = cr.rightComputedReactionTime;
        if (!IsDoubleValuesValid(leftTime, rightTime))
        {
            bool isLeft = false;

            if (IsSingleValueValid(leftTime) && IsSingleValueValid(rightTime))
                isLeft = leftTime <= rightTime;
            else if (IsSingleValueValid(leftTime))
                isLeft = true;
            else if (IsSingleValueValid(rightTime))
                isLeft = false;

            if(isLeft)
            {
                Debug.Log(" -> best value is left");
                return (leftTime, TryToFindBetterValue(cr, true, leftTime));
            }
            else
            {
                Debug.Log(" -> best value is right");
                return (TryToFindBetterValue(cr, false, rightTime), rightTime);
            }
        }
        else
        {
            Debug.Log(" -> no error detected");
            return (leftTime, rightTime);
        }
    }

    /// <summary>
    /// Re-estimates the given foot near targetTime; sample times include Pretesting.Duration, so
    /// the target is shifted before searching and the result shifted back.
    /// </summary>
    float TryToFindBetterValue(ConditionRecord cr, bool isRight, float targetTime)
    {
        var velocities = isRight ? cr.rightVelocities : cr.leftVelocities;

        int index = velocities.FindLastIndex(x => x.time < targetTime + Pretesting.Duration);

        Debug.Log(" -> Target : " + targetTime + " ms -> index = " + index);

        // There is no value before threshold cross
        if (index < 0)
        {
            // With no sample before the target, the foot's stored value is returned unchanged.
            if (!isRight)
                return cr.leftComputedReactionTime;
            else
                return cr.rightComputedReactionTime;
        }
        else
        {
            // Moves index forward to the first later sample with higher velocity, if any, then
            // back to the nearest earlier sample higher than that. Example: values 3, 8, 5, 4, 6
            // with index on the 5 go forward to the 6, then back to the 8, whose time is returned.
            for (int i = index + 1; i < velocities.Count; i++)
            {
                // This index is not on the end of decreasing velocity so we update index to this value
                if (velocities[i].value > velocities[index].value)
                {
                    index = i;
                    break;
                }
            }

            Debug.Log(" -> End of forward falling curve at " + index + "(" + velocities[index].time + " ms)");

            // Test if we can backward
            for (int i = index - 1; i >= 0; i--)
            {
                if (velocities[i].value > velocities[index].value)
                {
                    index = i;
                    break;
                }
            }

            Debug.Log(" -> End of backward falling curve at " + index + "(" + velocities[index].time + " ms)");

            return velocities[index].time - Pretesting.Duration;
        }
    }

    /// <summary>
    /// One condition and trial, holding each foot's reaction time, trigger velocity, velocity curve
    /// and position pairs.
    /// </summary>
    [System.Serializable]
    public class ConditionRecord
    {
        public int conditionIndex;
        public int trialIndex;

        public float leftComputedReactionTime;
        public float rightComputedReactionTime;

        public float leftTriggerVelocity;
        public float rightTriggerVelocity;

        public List<Record> leftVelocities = new();
        public List<Record> rightVelocities = new();

        public List<System.Tuple<float, float>> leftPositions = new();
        public List<System.Tuple<float, float>> rightPositions = new();
        
        [System.Serializable]
        public class Record
        {
            /// <summary>
            /// time is on the recording timeline, where reaction times are offset by
            /// Pretesting.Duration; value is the plotted velocity.
            /// </summary>
            public float time;
            public float value;
        }
    }
}
