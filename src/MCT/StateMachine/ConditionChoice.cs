/*
 * Moves the trial and condition indices in the shared data each time it is entered, then hands
 * over to InitTranslation. A redo request left by Interrupting keeps the indices as they are.
 * Starting a condition resets its trial index and its shown result. After the last trial of the
 * last condition, the state returns itself and stays current.
 */
using UnityEngine;

namespace MCT.StateMachine
{
    /// <summary>
    /// Chooses the next trial: the same one to redo it, else the next trial, then the next condition.
    /// </summary>
    public class ConditionChoice : State
    {
        bool _testIsOver;

        public ConditionChoice(SharedData sharedData)
            : base(sharedData) { }

        public override void Enter()
        {
            // The order of the checks matters. The first entry starts condition 0, and a redo is
            // checked before any advance. With TrialCount 3, trial 2 of condition 1 moves to
            // condition 2, trial 0.
            if (_sharedData.CurrentConditionIndex == null)
                StartCondition(0);
            else if (_sharedData.RedoTrial)
                _sharedData.RedoTrial = false;
            else if (_sharedData.CurrentTrialIndex < Variables.TrialCount - 1)
                _sharedData.CurrentTrialIndex++;
            else if (_sharedData.CurrentConditionIndex < Variables.ConditionCount - 1)
                StartCondition(_sharedData.CurrentConditionIndex.Value + 1);
            else
            {
                _testIsOver = true;
                Debug.Log("[ConditionChoice] The test is over.");
                return;
            }

            // The direction is copied here because InitTranslation and PatientStabilization read
            // it from the shared data.
            _sharedData.ConditionIsForward = _sharedData.GetCurrentTranslationInfo().IsForward;
            // The bar restarts at 0 because each timed state of the trial adds its part from where
            // the bar stands.
            _sharedData.UIConditions[_sharedData.CurrentConditionIndex.Value].ProgressBar.TweenTo(0, true);
            Debug.Log($"[ConditionChoice] condition {_sharedData.CurrentConditionIndex}, trial {_sharedData.CurrentTrialIndex}: {_sharedData.GetCurrentTranslationInfo()}");
        }

        public override StateBehaviour.State Process()
        {
            if (_testIsOver)
                return this;

            return new InitTranslation(_sharedData);
        }

        public override void Exit() { }

        void StartCondition(int conditionIndex)
        {
            _sharedData.CurrentConditionIndex = conditionIndex;
            _sharedData.CurrentTrialIndex = 0;
            ResultsSetter.Instance.ResetResult(conditionIndex);
        }
    }
}
