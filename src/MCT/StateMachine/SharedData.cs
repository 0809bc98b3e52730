using System;
using System.Collections.Generic;
using MCT.Database;
using MCT.UI;
using UnityEngine.UI;

namespace MCT.StateMachine
{
    /// <summary>
    /// Scene references and run data shared by the states.
    /// </summary>
    [Serializable]
    public class SharedData
    {
        public Button StartButton;
        public Button InterruptionButton;
        public List<Condition> UIConditions = new List<Condition>();
        public ValidationPopup ValidationPopup;

        /// <summary>
        /// Null before the first condition.
        /// </summary>
        public int? CurrentConditionIndex;
        public int CurrentTrialIndex;
        public float TranslationTime;
        public bool ConditionIsForward;
        public bool RedoTrial;

        public TranslationInfo GetCurrentTranslationInfo()
        {
            return TranslationInfo.Conditions[CurrentConditionIndex.Value];
        }

        /// <returns>The translation of the trial after this one, null after the last.</returns>
        public TranslationInfo GetNextTranslationInfo()
        {
            int nextCondition = CurrentTrialIndex < Variables.TrialCount - 1 ? CurrentConditionIndex.Value : CurrentConditionIndex.Value + 1;

            return nextCondition < TranslationInfo.Conditions.Length ? TranslationInfo.Conditions[nextCondition] : null;
        }
    }
}
