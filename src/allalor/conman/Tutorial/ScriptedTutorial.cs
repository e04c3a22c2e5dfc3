/*
 * Runs an ordered list of tutorial steps one at a time, with mCurrentStepIndex as the shared
 * position. StartTutorial picks a start index, enters that step and registers with the
 * UpdateManager, so each OnUpdate tick goes to the current step. When a step raises its completion
 * event, MoveToNextStep logs analytics, exits that step and enters the next one. After the last
 * step it asks TutorialModule to end the tutorial. BeginCurrentTutorialStep and
 * EndCurrentTutorialStep must stay paired on the same index, so that handlers are removed from the
 * step they were added to.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class ScriptedTutorial : ScriptableObject, IUpdatable
    {
        public List<TutorialStep> mTutorialSteps = new List<TutorialStep>();
        private AttendantController mTargetAttendant;

        [HideInInspector]
        public int ReferenceIdentifier;

        [HideInInspector]
        public AbstractStaffController TargetStaff;

        [HideInInspector]
        public GarbageBin TargetTrash;

        [HideInInspector]
        public TroubleMakerController TargetTroubleMaker;

        [HideInInspector]
        public ConventionFloorObject TargetConventionFloorObject;
        
        private bool mTutorialIsOngoing;
        /// <summary>
        /// Setting an attendant while a step is current applies that step's
        /// BlockTargetAttendantLeaveConvention flag at once. Setting null, as QuitTutorial does,
        /// applies nothing.
        /// </summary>
        public AttendantController TargetAttendant
        {
            get
            {
                return mTargetAttendant;
            }
            set
            {
                mTargetAttendant = value;
                if (mTargetAttendant && CurrentStep)
                    mTargetAttendant.SetTutorialBlock(CurrentStep.BlockTargetAttendantLeaveConvention);
            }
        }

        public bool TutorialIsOngoing
        {
            get
            {
                return mTutorialIsOngoing;
            }
        }

        public TutorialStep StepBeingEdited; 

        private byte mCurrentStepIndex;
        /// <summary>
        /// Returns null when the index is past the end of the list, for example when the list is
        /// empty.
        /// </summary>
        public TutorialStep CurrentStep
        {
            get
            {
                if (mCurrentStepIndex >= 0 && mCurrentStepIndex < mTutorialSteps.Count)
                {
                    return mTutorialSteps[mCurrentStepIndex];
                }
                return null;
            }
        }

        public byte CurrentStepIndex
        {
            get
            {
                return mCurrentStepIndex;
            }
        }

        /// <summary>
        /// The flag is cleared whenever the asset is enabled, so TutorialModule does not see a
        /// stale ongoing state and quit it needlessly.
        /// </summary>
        private void OnEnable()
        {
            mTutorialIsOngoing = false;
        }

        public void StartTutorial(byte forceTutorialStartStep = 0)
        {
            // An out-of-range start falls back to the first step. With 3 steps, a request for 5
            // starts at 0.
            if (forceTutorialStartStep >= mTutorialSteps.Count)
            {
                forceTutorialStartStep = 0;
            }
            mCurrentStepIndex = forceTutorialStartStep;
            mTutorialIsOngoing = true;

            BeginCurrentTutorialStep();

            // Registration comes after entering the step, so the first OnUpdate reaches a step
            // that has already run EnterStep.
            MonoSingleton<UpdateManager>.Instance.Register(this);
        }

        public void QuitTutorial()
        {
            // Unregistering first stops any further OnUpdate from reaching the step while it is
            // being exited.
            MonoSingleton<UpdateManager>.Instance.Unregister(this);

            EndCurrentTutorialStep();
            mTutorialIsOngoing = false;
            // Goes through the property setter, and a null value applies no block.
            TargetAttendant = null;
        }

        public void OnUpdate()
        {
            // Indexes the list directly, so it relies on only being registered while a valid step
            // is active.
            mTutorialSteps[mCurrentStepIndex].Update();
        }

        private void BeginCurrentTutorialStep()
        {
            mTutorialSteps[mCurrentStepIndex].EnterStep();
            mTutorialSteps[mCurrentStepIndex].TutorialStepCompletedTrigger += MoveToNextStep;
            mTutorialSteps[mCurrentStepIndex].JumpActivated += OnJumpActivated;
            // Keeps StepBeingEdited pointing at whichever step is current.
            StepBeingEdited = mTutorialSteps[mCurrentStepIndex];
        }

        private void EndCurrentTutorialStep()
        {
            // Handlers are removed before ExitStep, so anything raised during exit no longer
            // reaches MoveToNextStep or OnJumpActivated.
            mTutorialSteps[mCurrentStepIndex].TutorialStepCompletedTrigger -= MoveToNextStep;
            mTutorialSteps[mCurrentStepIndex].JumpActivated -= OnJumpActivated;
            mTutorialSteps[mCurrentStepIndex].ExitStep();
        }

        /// <summary>
        /// A jump only logs the current step as complete. The index is not changed here.
        /// </summary>
        void OnJumpActivated()
        {
            SendTutorialStepCompleteAnalytic(ReferenceIdentifier, mCurrentStepIndex);
        }
        /// <summary>
        /// Logs before ending, so the analytic carries the finished step's index. With 3 steps at
        /// index 2, 2 + 1 == 3 ends the tutorial instead of advancing. Tutorial 4 also requests the
        /// game start engagement.
        /// </summary>
        private void MoveToNextStep()
        {
            SendTutorialStepCompleteAnalytic(ReferenceIdentifier, mCurrentStepIndex);
            EndCurrentTutorialStep();
            if (mCurrentStepIndex + 1 == mTutorialSteps.Count)
            {
                MonoSingleton<TutorialModule>.Instance.EndTutorial();

                if (ReferenceIdentifier == 4)
                    MonoSingleton<AnalyticsManager>.Instance.Engage.RequestGameStartEngagement();

                return;
            }
            ++mCurrentStepIndex;
            BeginCurrentTutorialStep();
        }
        
        /// <summary>
        /// Ids up to 4 log both an FTUE event and a generic step event, and higher ids log only the
        /// generic one. For example, id 2 logs two events and id 7 logs one.
        /// </summary>
        public void SendTutorialStepCompleteAnalytic(int aTutorialId, int aStepId)
        {
            if (aTutorialId <= 4)
            {
                FtueStepCompleteAnalyticEvent analyticEvent = new FtueStepCompleteAnalyticEvent();
                analyticEvent.FtueID = aTutorialId;
                analyticEvent.StepID = aStepId;
                
                MonoSingleton<AnalyticsManager>.Instance.LogEvent(analyticEvent);
            }
            TutorialStepCompleteAnalyticEvent loggableEvent = new TutorialStepCompleteAnalyticEvent();
            loggableEvent.TutorialID = aTutorialId;
            loggableEvent.StepID = aStepId;
            MonoSingleton<AnalyticsManager>.Instance.LogEvent(loggableEvent);
        }
    }
}
