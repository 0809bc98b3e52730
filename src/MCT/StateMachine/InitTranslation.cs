using Virtualis.Device.Platform;

namespace MCT.StateMachine
{
    /// <summary>
    /// Slowly moves the platform to the start of the translation and waits for it.
    /// </summary>
    public class InitTranslation : TimedState
    {
        const float _speedCm = 2f;

        public InitTranslation(SharedData sharedData)
            : base(sharedData) { }

        protected override float Begin()
        {
            float goalCm = ComputeInitTranslationGoal(_sharedData);

            MotionVRPlus.SendRealSurgePositionAndSpeed(goalCm.FromCentimetersToMeters(), _speedCm.FromCentimetersToMeters());

            // The platform is at most one translation away from its goal.
            return _sharedData.GetCurrentTranslationInfo().GetTranslationCm(Variables.Instance.PatientHeight) / _speedCm;
        }

        protected override StateBehaviour.State End() => new RandomDelay(_sharedData);

        /// <returns>
        /// Start position of the translation in cm: 0 forward; backward, the translation distance, so that it ends at 0.
        /// </returns>
        public static float ComputeInitTranslationGoal(SharedData sharedData)
        {
            if (sharedData.ConditionIsForward)
                return 0;

            return sharedData.GetCurrentTranslationInfo().GetTranslationCm(Variables.Instance.PatientHeight);
        }
    }
}
