/*
 * Event data holding an action name, a current step and a total step count, all set at
 * construction and only readable afterwards.
 */
using System;

namespace Evberen.Controls.CooperateDesign.DialogApp
{
    public class ActionEventArgs : EventArgs
    {
        private string actionName;

        /// <summary>
        /// The name-only form sets both step values to zero, so new ActionEventArgs(name) reports
        /// CurrentStep 0 and CountSteps 0.
        /// </summary>
        public ActionEventArgs(string actionName)
            : this(actionName, 0, 0)
        {
        }

        private int currentStep = 0;
        private int countSteps = 0;

        public ActionEventArgs(string actionName, int currentStep, int countSteps)
        {
            this.actionName = actionName;
            this.currentStep = currentStep;
            this.countSteps = countSteps;
        }

        public string ActionName
        {
            get
            {
                return actionName;
            }
        }

        public int CurrentStep
        {
            get
            {
                return currentStep;
            }
        }

        public int CountSteps
        {
            get
            {
                return countSteps;
            }
        }
    }
}
