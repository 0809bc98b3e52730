using UnityEngine;

namespace MCT.StateMachine
{
    /// <summary>
    /// State that lasts a given time, can be interrupted and moves the condition's progress bar.
    /// </summary>
    public abstract class TimedState : State
    {
        public const float ProgressPart = 0.2f;

        bool _interrupted;
        float _duration;
        float _remainingTime;
        float _initProgress;

        protected TimedState(SharedData sharedData)
            : base(sharedData) { }

        UI.ProgressBar ProgressBar => _sharedData.UIConditions[_sharedData.CurrentConditionIndex.Value].ProgressBar;

        /// <summary>
        /// Does the state's work on entering.
        /// </summary>
        /// <returns>The state's duration, in seconds.</returns>
        protected abstract float Begin();

        /// <summary>
        /// Does the state's work once its time has expired.
        /// </summary>
        /// <returns>The next state.</returns>
        protected abstract StateBehaviour.State End();

        public override void Enter()
        {
            Debug.Log("Enter : " + GetType().Name);
            _remainingTime = _duration = Begin();
            _initProgress = ProgressBar.Progress;

            _sharedData.InterruptionButton.onClick.AddListener(OnInterruptionClicked);
        }

        public override void Exit()
        {
            ProgressBar.TweenTo(_initProgress + ProgressPart, true);

            _sharedData.InterruptionButton.onClick.RemoveListener(OnInterruptionClicked);
        }

        public override StateBehaviour.State Process()
        {
            // If the user wants to interrupt, we send it to the interruption state.
            if (_interrupted)
                return new Interrupting(_sharedData);

            _remainingTime -= Time.deltaTime;

            if (_remainingTime <= 0)
                return End();

            ProgressBar.TweenTo(_initProgress + (1 - _remainingTime / _duration) * ProgressPart, true);

            return this;
        }

        void OnInterruptionClicked()
        {
            _interrupted = true;
        }
    }
}
