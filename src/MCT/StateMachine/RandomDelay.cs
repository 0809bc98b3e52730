using UnityEngine;

namespace MCT.StateMachine
{
    public class RandomDelay : State
    {
        const float _minDelay = 1.5f;
        const float _maxDelay = 2.5f;
        public const float ProgressPart = 0.2f;

        float _delay;
        float _remainingDelay;
        bool _interrupted;

        public RandomDelay(SharedData sharedData)
            : base(sharedData) { }

        public override void Enter()
        {
            _delay = Random.Range(_minDelay, _maxDelay);
            _remainingDelay = _delay + Time.deltaTime;
            Debug.Log("Enter : Random delay " + _remainingDelay);

            // Show the interruption button, hide the start button and listen to interruptions.
            _sharedData.InterruptionButton.gameObject.SetActive(true);
            _sharedData.StartButton.gameObject.SetActive(false);
            _sharedData.InterruptionButton.onClick.AddListener(OnInterruptionClicked);
        }

        public override void Exit()
        {
            Debug.Log("Exit : Random delay " + _remainingDelay);

            // Stop listening to the interruption button.
            _sharedData.InterruptionButton.onClick.RemoveListener(OnInterruptionClicked);
        }

        public override StateBehaviour.State Process()
        {
            _remainingDelay -= Time.deltaTime;

            // If the user wants to interrupt, we send it to the interruption state.
            if (_interrupted)
                return new Interrupting(_sharedData);

            // We move into the Pretesting state once the delay has expired.
            if (_remainingDelay <= 0)
                return new Pretesting(_sharedData);

            return this;
        }

        void OnInterruptionClicked()
        {
            _interrupted = true;
        }
    }
}
