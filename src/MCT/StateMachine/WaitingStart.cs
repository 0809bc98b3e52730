/*
 * Waits for the start button. The click handler only sets a flag, and the next Process call moves
 * to waiting for connections. The listener added in Enter is removed in Exit.
 */
namespace MCT.StateMachine
{
    /// <summary>
    /// Waiting state before the start of the protocol.
    /// </summary>
    public class WaitingStart : State
    {
        bool _startClicked;

        public WaitingStart(SharedData sharedData)
            : base(sharedData) { }

        public override void Enter()
        {
            _sharedData.StartButton.onClick.AddListener(OnStartButtonClicked);
        }

        public override StateBehaviour.State Process()
        {
            if (_startClicked)
                return new WaitingConnections(_sharedData);

            return this;
        }

        public override void Exit()
        {
            _sharedData.StartButton.onClick.RemoveListener(OnStartButtonClicked);
        }

        void OnStartButtonClicked()
        {
            _startClicked = true;
        }
    }
}
