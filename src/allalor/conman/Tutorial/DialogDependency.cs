/*
 * Optionally starts dialog DialogID, then is satisfied when a dialog ends or reaches a chosen
 * step, depending on which DialogModule event Initialize subscribes to; each handler unsubscribes
 * itself once it fires.
 */
using UnityEngine;
using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
    public class DialogDependency : TutorialDependency
    {
        #region Properties
        public bool StartDialogUponInitilization = false;
        public bool SatisfiedAtEndOfDialog = true;
        public int SatisfiedAtDialogStepNumber = -1;
        public int DialogID = -1;
        #endregion // Properties
        #region TutorialDependency Implementation
        protected override void Initialize()
        {
            base.Initialize();

            if(StartDialogUponInitilization && DialogID != -1)
            {
                MonoSingleton<DialogModule>.Instance.StartDialog(DialogID);
            }
            // End of dialog takes precedence; the step number is used only when
            // SatisfiedAtEndOfDialog is false, and with neither set nothing here satisfies the
            // step.
            if (SatisfiedAtEndOfDialog)
            {
                MonoSingleton<DialogModule>.Instance.DialogEnded += OnDialogEnd;
            }
            else if(SatisfiedAtDialogStepNumber != -1)
            {
                MonoSingleton<DialogModule>.Instance.DialogStepChanged += OnDialogStepChangedChanged;
            }
        }
        public override void Cease()
        {
            // Ends the dialog only if it is the one this dependency names, leaving any other
            // dialog running.
            if (DialogID == MonoSingleton<DialogModule>.Instance.ActiveDialogReferenceIdentifier)
            {
                MonoSingleton<DialogModule>.Instance.EndCurrentDialog();
            }
        }
        private void OnDialogEnd()
        {
            mIsSatisfied = true;
            MonoSingleton<DialogModule>.Instance.DialogEnded -= OnDialogEnd;
        }
        private void OnDialogStepChangedChanged(int newStep)
        {
            // Uses >= so a jump past the step still counts: with a target of 3, step 4 satisfies
            // and step 2 does not.
            if(newStep >= SatisfiedAtDialogStepNumber)
            {
                mIsSatisfied = true;
                MonoSingleton<DialogModule>.Instance.DialogStepChanged -= OnDialogStepChangedChanged;
            }
        }
        #endregion // TutorialDependency Implementation
    }
}
