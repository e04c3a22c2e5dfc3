/*
 * A tutorial step that is satisfied when the editor's selected object raises either its built or
 * its repaired event, as chosen by ConstructionTrigger. When nothing is selected at start, it is
 * satisfied at once. The listener unsubscribes itself from the same event it was attached to, so
 * it fires once.
 */
namespace Allalor.ConMan.Tutorial
{
    public class BoothConstructionCompletionDependency : TutorialDependency
    {
        public enum EConstructionType
        {
            BoothBuilt,
            BoothRepaired
        }

        public EConstructionType ConstructionTrigger = EConstructionType.BoothBuilt;

        protected override void Initialize()
        {
            // Unity's object test is false for a null or destroyed selection.
            if (BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.SelectedObject)
            {
                switch (ConstructionTrigger)
                {
                    case EConstructionType.BoothBuilt:
                        BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.SelectedObject.OnBoothBuilt += OnBoothBuiltOrReparedListener;
                        break;
                    case EConstructionType.BoothRepaired:
                        BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.SelectedObject.OnBoothRepaired += OnBoothBuiltOrReparedListener;
                        break;
                }
            }
            else
            {
                // With no selection there is nothing to wait for, so the step completes
                // immediately.
                mIsSatisfied = true;
            }
        }

        public override bool Verify()
        {
            return base.Verify();
        }

        public override void Cease()
        {
        }

        private void OnBoothBuiltOrReparedListener(ConventionFloorObject targetFloorObject)
        {
            // Marked satisfied before detaching, whichever event fired.
            mIsSatisfied = true;

            // Detaches from the event that matches the same trigger used in Initialize.
            switch (ConstructionTrigger)
            {
                case EConstructionType.BoothBuilt:
                    BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.SelectedObject.OnBoothBuilt -= OnBoothBuiltOrReparedListener;
                    break;
                case EConstructionType.BoothRepaired:
                    BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.SelectedObject.OnBoothRepaired -= OnBoothBuiltOrReparedListener;
                    break;
            }
        }
    }
}
