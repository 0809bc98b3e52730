/*
 * Clears and restarts the recording, binds the current condition's left and right path drawers to
 * follow it, and lasts Duration before Translation begins. PatientStabilization subtracts the same
 * Duration to make its times relative to the translation.
 */
using MCT.UI;

namespace MCT.StateMachine
{
    /// <summary>
    /// Records the patient before the translation.
    /// </summary>
    public class Pretesting : TimedState
    {
        /// <summary>
        /// Recording time before the translation, in seconds.
        /// </summary>
        public const float Duration = 0.5f;

        public Pretesting(SharedData sharedData)
            : base(sharedData) { }

        protected override float Begin()
        {
            // Clearing first leaves only this trial's samples in the records.
            StatokinesigramManager.Instance.ClearRecords();
            StatokinesigramManager.Instance.StartRecording();

            Condition condition = _sharedData.UIConditions[_sharedData.CurrentConditionIndex.Value];
            condition.UILineRendererDrawerLinkLeft.BindToLineRenderer();
            condition.UILineRendererDrawerLinkRight.BindToLineRenderer();

            return Duration;
        }

        protected override StateBehaviour.State End() => new Translation(_sharedData);
    }
}
