/*
 * State contract: Process returns the next state, or the same instance to stay.
 */
namespace StateBehaviour
{
    public interface State
    {
        void Enter();
        State Process();
        void Exit();
    }
}
