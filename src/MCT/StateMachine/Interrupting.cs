/*
 * Stops the recording, swaps the interrupt button for the start button and flags the trial for a
 * redo, so ConditionChoice keeps the same indices when the test resumes. On the next frame it
 * hands over to WaitingStart.
 */
using UnityEngine;

namespace MCT.StateMachine
{
    /// <summary>
    /// Stops the trial; the next start redoes it.
    /// </summary>
    public class Interrupting : State
    {
        public Interrupting(SharedData sharedData)
            : base(sharedData) { }

        public override void Enter()
        {
            Debug.Log("Enter : Interrupting");
            StatokinesigramManager.Instance.StopRecording();

            _sharedData.StartButton.gameObject.SetActive(true);
            _sharedData.InterruptionButton.gameObject.SetActive(false);
            _sharedData.RedoTrial = true;
        }

        public override StateBehaviour.State Process()
        {
            return new WaitingStart(_sharedData);
        }

        public override void Exit() { }
    }
}
