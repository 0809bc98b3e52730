/*
 * Holds for two seconds after the translation, then stops the recording and turns it into the
 * trial's result. Each foot's COP track is analysed on its own, weight symmetry is averaged, and
 * velocities are estimated from the foot results. The result is stored in Variables and each foot
 * is passed to the reaction-time editor before Validation follows. A failing foot analysis logs
 * and gives a zero result for that foot, so the protocol continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MCT.StateMachine
{
    /// <summary>
    /// Waits for the patient to settle, then computes the trial's result from the recording.
    /// </summary>
    public class PatientStabilization : TimedState
    {
        const float _stabilizationTime = 2f;

        public PatientStabilization(SharedData sharedData)
            : base(sharedData) { }

        protected override float Begin() => _stabilizationTime;

        protected override StateBehaviour.State End()
        {
            // Recording stops before the records are read, so both feet are analysed over the same
            // set.
            StatokinesigramManager.Instance.StopRecording();

            var records = StatokinesigramManager.Instance.StatokinesigramRecords;
            int conditionIndex = _sharedData.CurrentConditionIndex.Value;
            int trialIndex = _sharedData.CurrentTrialIndex;
            // The patient's response goes backward after a forward translation.
            bool reversed = _sharedData.ConditionIsForward;

            var result = new Result
            {
                FootResults = (
                    ComputeFootResult(records.Select(record => record.ToCOPLeftRecord()).ToList(), reversed, "left"),
                    ComputeFootResult(records.Select(record => record.ToCOPRightRecord()).ToList(), reversed, "right")
                ),
                WeightSymmetry = records.Select(record => record.WeightSymmetry).DefaultIfEmpty().Average()
            }.EstimateVelocitiesFromFootResults();
            Debug.Log($"[PatientStabilization] condition {conditionIndex}, trial {trialIndex}: {result}");

            Variables.Instance.SetTrialResult(conditionIndex, trialIndex, result);
            HandOnToEditor(conditionIndex, trialIndex, false, result.FootResults.Left);
            HandOnToEditor(conditionIndex, trialIndex, true, result.FootResults.Right);

            return new Validation(_sharedData);
        }

        /// <returns>The foot's result, with times relative to the translation onset.</returns>
        static OneFootResult ComputeFootResult(List<Record<Vector2>> cops, bool reversed, string foot)
        {
            try
            {
                // The end phase is searched from this reaction time on, so this line must come
                // first.
                float reactionTime = Computer.ComputeReactionTime_VelocityVariations(cops, reversed);
                float endPhaseTime = Computer.ComputeEndPhaseTime(cops, reactionTime, reversed);

                // Subtracting Pretesting.Duration (0.5 s) counts times from the translation onset:
                // a reaction found at 0.65 s becomes 0.15 s. Positions and Velocities keep the
                // times of the recording.
                return new OneFootResult
                {
                    ReactionTime = reactionTime - Pretesting.Duration,
                    EndPhaseTime = endPhaseTime - Pretesting.Duration,
                    ReactionStrength = Computer.ComputeLeanAngleYVelocity(cops, reactionTime, endPhaseTime),
                    Positions = cops.Select(cop => new Record<float> { Time = cop.Time, Value = cop.Value.y }).ToList(),
                    Velocities = Computer.ComputeVelocities(cops)
                };
            }
            catch (Exception exception)
            {
                Debug.LogError($"[PatientStabilization] {foot} foot analysis failed: {exception.Message}");
                // A failure in either foot is caught here, so the other foot and the trial's
                // result are still produced.
                return OneFootResult.Zero;
            }
        }

        static void HandOnToEditor(int conditionIndex, int trialIndex, bool isRight, OneFootResult footResult)
        {
            var velocities = footResult.Velocities.Select(velocity => new ReactionTimeEditor.ConditionRecord.Record { time = velocity.Time, value = velocity.Value }).ToList();
            // Pretesting.Duration is added back because velocity times are not shifted. If no
            // velocity lies at or after that time, FirstOrDefault yields a default record whose
            // value is 0.
            float triggerVelocity = footResult.Velocities.FirstOrDefault(velocity => velocity.Time >= footResult.ReactionTime + Pretesting.Duration).Value;
            var positions = footResult.Positions.Select(position => Tuple.Create(position.Time, position.Value)).ToList();

            ReactionTimeEditor.Instance.ConditionEnded(conditionIndex, trialIndex, isRight, triggerVelocity, footResult.ReactionTime, velocities, positions);
        }
    }
}
