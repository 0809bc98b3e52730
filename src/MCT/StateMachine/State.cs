namespace MCT.StateMachine
{
    /// <summary>
    /// A step of the protocol, sharing the protocol's data with the others.
    /// </summary>
    public abstract class State : StateBehaviour.State
    {
        protected SharedData _sharedData;

        protected State(SharedData sharedData)
        {
            _sharedData = sharedData;
        }

        public abstract void Enter();

        public abstract StateBehaviour.State Process();

        public abstract void Exit();
    }
}
