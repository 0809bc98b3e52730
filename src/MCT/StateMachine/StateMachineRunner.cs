using UnityEngine;

namespace MCT.StateMachine
{
    /// <summary>
    /// Runs the protocol: enters WaitingStart, then processes the current state each frame.
    /// </summary>
    public class StateMachineRunner : MonoBehaviour
    {
        [SerializeField]
        private SharedData _sharedData = new SharedData();

        private StateBehaviour.State _state;

        void Start()
        {
            _state = new WaitingStart(_sharedData);
            _state.Enter();
        }

        void Update()
        {
            var nextState = _state.Process();

            if (nextState == _state)
                return;

            _state.Exit();
            _state = nextState;
            _state.Enter();
        }
    }
}
