/*
 * Shows the validation popup after a trial and waits for the user's choice. Enter wires the three
 * popup buttons and previews the next trial's parameters, with a trial index that wraps to zero
 * past the last trial. It also detaches the finished condition's line renderer links. Process goes
 * to condition choice on validate or on redo, marking a redo in the shared data. Quit calls the
 * quit manager directly.
 */
using MCT.UI;
using UnityEngine.UI;

namespace MCT.StateMachine
{
    /// <summary>
    /// Step where the user need to validate its choice.
    /// </summary>
    public class Validation : State
    {
        bool _redo;
        bool _validate;

        public Validation(SharedData sharedData)
            : base(sharedData) { }

        public override void Enter()
        {
            // Add buttons listeners.
            _sharedData.ValidationPopup.QuitButtonOnClick.AddListener(OnQuitClicked);
            _sharedData.ValidationPopup.RedoButtonOnClick.AddListener(OnRedoClicked);
            _sharedData.ValidationPopup.ValidateButtonOnClick.AddListener(OnValidateClicked);

            // Chose next condition parameter from patient scenario selected.
            _sharedData.ValidationPopup.SetNextTranslationInfo(
                _sharedData.GetNextTranslationInfo(),
                (_sharedData.CurrentTrialIndex + 1) % Variables.TrialCount
            );

            _sharedData.ValidationPopup.Show();

            // The current condition index must have a value here; its line links are unbound
            // before the next condition starts.
            Condition previousCondition = _sharedData.UIConditions[_sharedData.CurrentConditionIndex.Value];
            previousCondition.UILineRendererDrawerLinkLeft.UnbindToLineRenderer();
            previousCondition.UILineRendererDrawerLinkRight.UnbindToLineRenderer();
        }

        public override StateBehaviour.State Process()
        {
            // Validate is checked first, so if both flags are set, redo is ignored and RedoTrial
            // is left unchanged.
            if (_validate)
                return new ConditionChoice(_sharedData);

            if (_redo)
            {
                _sharedData.RedoTrial = true;
                return new ConditionChoice(_sharedData);
            }

            return this;
        }

        public override void Exit()
        {
            // Remove buttons listeners.
            _sharedData.ValidationPopup.QuitButtonOnClick.RemoveListener(OnQuitClicked);
            _sharedData.ValidationPopup.RedoButtonOnClick.RemoveListener(OnRedoClicked);
            _sharedData.ValidationPopup.ValidateButtonOnClick.RemoveListener(OnValidateClicked);
            _sharedData.ValidationPopup.Hide();
        }

        public void OnValidateClicked()
        {
            _validate = true;
        }

        public void OnRedoClicked()
        {
            _redo = true;
        }

        public void OnQuitClicked()
        {
            // Quitting does not change the flags, so Process keeps returning this state.
            QuitManager.Instance.Quit();
        }
    }
}
