/*
 * Keeps the state machine waiting until MotionVRPlus reports ready and the StaticVR manager
 * reports Initialized, then moves on to ConditionChoice.
 */
using Virtualis.Device.Platform;

namespace MCT.StateMachine
{
    /// <summary>
    /// Waiting state before the connection are established.
    /// </summary>
    public class WaitingConnections : State
    {
        public WaitingConnections(SharedData data)
            : base(data) { }

        public override void Enter() { }

        public override void Exit() { }

        public override StateBehaviour.State Process()
        {
            // The StaticVR state is only queried once MotionVRPlus is ready; returning this
            // otherwise makes the next Process call check both again.
            if (MotionVRPlusIsRunning() && StaticVRAreRunning())
                return new ConditionChoice(_sharedData);

            return this;
        }

        bool MotionVRPlusIsRunning()
        {
            return MotionVRPlus.IsReady();
        }

        bool StaticVRAreRunning()
        {
            return Virtualis.Device.Platform.Internal.StaticVR_Manager.GetState()
                == Virtualis.Device.Platform.State.Initialized;
        }
    }
}
