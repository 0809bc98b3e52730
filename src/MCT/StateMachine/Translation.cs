/*
 * Runs a timed motion platform translation as one state of a condition. Enter computes distance,
 * duration and speed, sends the target surge and speed to the platform in meters, and records the
 * duration in the shared data. Process counts down by frame time and fills the progress bar across
 * its 0.2 share. It moves to patient stabilization when time runs out, or to interruption after a
 * click.
 */
using System;
using MCT.Database;
using MCT.UI;
using UnityEngine;
using Virtualis;

namespace MCT.StateMachine
{
    /// <summary>
    /// State during the translation.
    /// </summary>
    public class Translation : State
    {
        bool _interrupted;
        float _translationTimeRemaining;
        public const float ProgressPart = 0.2f;
        /// <summary>
        /// Progress bar value at entry; this state fills from here up to this value plus
        /// ProgressPart.
        /// </summary>
        float _initProgress;

        public Translation(SharedData data)
            : base(data) { }

        public override void Enter()
        {
            var (surgeCm, time, speedCm) = ComputeSurgeTimeSpeed(_sharedData);

            _translationTimeRemaining = time;
            // Replaces the value ComputeSurgeTimeSpeed stored with the time that includes one
            // frame's delta, so the ratio in Process divides by the same total the countdown
            // starts from.
            _sharedData.TranslationTime = time;

            Virtualis.Device.Platform.MotionVRPlus.SendRealSurgePositionAndSpeed(
                surgeCm.FromCentimetersToMeters(),
                speedCm.FromCentimetersToMeters()
            );
            Debug.Log($"[Translation] surge: {surgeCm}cm/s");

            _initProgress = _sharedData.UIConditions[_sharedData.CurrentConditionIndex.Value].ProgressBar.Progress;

            _sharedData.InterruptionButton.onClick.AddListener(OnInterruptionClicked);
        }

        public override void Exit()
        {
            // Snaps to the end of this state's share whether the state ends because time expired
            // or because of an interruption.
            _sharedData.UIConditions[
                _sharedData.CurrentConditionIndex.Value
            ].ProgressBar.TweenTo(_initProgress + ProgressPart, true);

            _sharedData.InterruptionButton.onClick.RemoveListener(OnInterruptionClicked);
        }

        public override StateBehaviour.State Process()
        {
            // If the user wants to interrupt, we send it to the interruption state.
            if (_interrupted)
                return new Interrupting(_sharedData);

            _translationTimeRemaining -= Time.deltaTime;

            // We move into the Patient Stabilization state if the translation time has expired.
            if (TranslationIsOver())
                return new PatientStabilization(_sharedData);

            // Fraction elapsed: with TranslationTime 2 and 0.5 remaining, factor is 0.75, and the
            // bar sits at the entry value plus 0.15.
            float factor = 1 - (_translationTimeRemaining / _sharedData.TranslationTime);

            _sharedData.UIConditions[_sharedData.CurrentConditionIndex.Value].ProgressBar.TweenTo(
                _initProgress + factor * ProgressPart,
                true
            );

            return this;
        }

        public static (float surgeCm, float time, float speedCm) ComputeSurgeTimeSpeed(SharedData sharedData)
        {
            // Find current translation.
            TranslationInfo translationInfo = sharedData.GetCurrentTranslationInfo();

            // Compute translation distance.
            float translationCm = translationInfo.GetTranslationCm(Variables.Instance.PatientHeight);
            Debug.Log($"translationCm: {translationCm}");

            // Define time for translation.
            sharedData.TranslationTime = translationInfo.GetTranslationTime();
            // Adding the current frame's delta lengthens the duration slightly, which lowers the
            // speed computed below.
            float time = sharedData.TranslationTime + Time.deltaTime;

            // Compute translation speed.
            float speedCm = translationCm / time;

            // In case of backward translation, we need to know previous position.

            var surgeCm = translationCm;
            if (!sharedData.ConditionIsForward)
            {
                // Backward target is the initial position minus the distance: 30 cm initial and 10
                // cm translation give 20 cm. Speed stays the positive distance over time.
                float initSurge = InitTranslation.ComputeInitTranslationGoal(sharedData);
                surgeCm = initSurge - surgeCm;
                Debug.Log($"initSurge: {initSurge}cm\nsurge: {surgeCm}cm");
            }

            return (surgeCm, time, speedCm);
        }

        bool TranslationIsOver()
        {
            return _translationTimeRemaining <= 0;
        }

        void OnInterruptionClicked()
        {
            _interrupted = true;
        }
    }
}
