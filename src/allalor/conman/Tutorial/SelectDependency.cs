/*
 * Waits for the player to select the character or floor object given by SelectionType. Initialize
 * starts FindTarget on the TutorialModule singleton; on each pass it looks up the target and, once
 * that exists, subscribes a selection handler and leaves the loop. Both handlers only set
 * mIsSatisfied. Cease stops polling if it is still running and removes the handler from the target
 * that SelectionType points to at that moment.
 */
using BelmeZa;
using System.Collections;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class SelectDependency : TutorialDependency
    {
        #region Members
        /// <summary>
        /// Which target FindTarget looks for; the staff types are matched by the exact runtime type
        /// of ScriptedTutorialAsset.TargetStaff.
        /// </summary>
        public enum ESelectionCharacterType
        {
            None,
            Attendant,
            Maintenance,
            Security,
            Promo,
            Wray,
            Jerry,
            Karen,
            ConventionFloorObject,
        }

        public ESelectionCharacterType SelectionType;

        /// <summary>
        /// Handle of the polling coroutine, set to null by FindTarget when it finishes, so Cease
        /// stops it only while it still runs.
        /// </summary>
        private Coroutine FindTargetCoroutine = null;
        private WaitForSeconds FindTargetWait = null;

        /// <summary>
        /// Ends the polling loop once a handler has been subscribed.
        /// </summary>
        private bool TargetHasBeenFound = false;
        #endregion // Members

        #region TutorialDependency Implementation
        protected override void Initialize()
        {
            TargetHasBeenFound = false;
            FindTargetCoroutine = MonoSingleton<TutorialModule>.Instance.StartCoroutine(FindTarget());
            // Assigned after StartCoroutine, which runs FindTarget up to its first yield
            // immediately, so the first wait is one frame and later ones are half a second.
            FindTargetWait = new WaitForSeconds(0.5f);
        }

        private IEnumerator FindTarget()
        {
            while (TargetHasBeenFound == false)
            {
                switch (SelectionType)
                {
                    // None satisfies the step at once without any target; TargetHasBeenFound stays
                    // false, so the loop keeps polling until Cease stops it.
                    case ESelectionCharacterType.None:
                    {
                        mIsSatisfied = true;
                        break;
                    }
                    // Each case subscribes only when its target exists; otherwise the next pass,
                    // half a second later, tries again.
                    case ESelectionCharacterType.Attendant:
                    {
                        if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant)
                        {
                            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.OnSelected += TargetSelected;
                            TargetHasBeenFound = true;
                        }
                        break;
                    }
                    case ESelectionCharacterType.Jerry:
                    {
                        // Jerry and Karen are taken from the crowd, and the Selected event of
                        // their EventNPC component is used rather than OnSelected.
                        if (CrowdComponent.Instance.Jerry)
                        {
                            CrowdComponent.Instance.Jerry.gameObject.GetComponent<EventNPC>().Selected += TargetSelected;
                            TargetHasBeenFound = true;
                        }
                        break;
                    }
                    case ESelectionCharacterType.Karen:
                    {
                        if (CrowdComponent.Instance.Karen)
                        {
                            CrowdComponent.Instance.Karen.gameObject.GetComponent<EventNPC>().Selected += TargetSelected;
                            TargetHasBeenFound = true;
                        }
                        break;
                    }
                    case ESelectionCharacterType.Maintenance:
                    {
                        // GetType() == typeof(...) matches the exact class only, so a subclass of
                        // MaintenanceStaffController would not count, and a TargetStaff of another
                        // staff kind keeps the loop waiting.
                        if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff && MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.GetType() == typeof(MaintenanceStaffController))
                        {
                            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.OnSelected += TargetSelected;
                            TargetHasBeenFound = true;
                        }
                        break;
                    }
                    case ESelectionCharacterType.Promo:
                    {
                        if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff && MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.GetType() == typeof(PromoStaffController))
                        {
                            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.OnSelected += TargetSelected;
                            TargetHasBeenFound = true;
                        }
                        break;
                    }
                    case ESelectionCharacterType.Security:
                    {
                        if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff && MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.GetType() == typeof(SecurityStaffController))
                        {
                            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.OnSelected += TargetSelected;
                            TargetHasBeenFound = true;
                        }
                        break;
                    }
                    case ESelectionCharacterType.ConventionFloorObject:
                    {
                        if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetConventionFloorObject)
                        {
                            // Floor objects raise OnSelected with the object itself, so the
                            // handler with a ConventionFloorObject parameter is used.
                            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetConventionFloorObject.OnSelected += OnTargetSelected;
                            TargetHasBeenFound = true;
                        }
                        break;
                    }
                }

                yield return FindTargetWait;
            }

            FindTargetCoroutine = null;
        }

        /// <summary>
        /// Stops polling first so no handler is subscribed after the removals below.
        /// </summary>
        public override void Cease()
        {
            if (FindTargetCoroutine != null)
            {
                MonoSingleton<TutorialModule>.Instance.StopCoroutine(FindTargetCoroutine);
            }

            // Unsubscribes from the target SelectionType currently points to; if that object is
            // gone, nothing is removed.
            switch (SelectionType)
            {
                case ESelectionCharacterType.Attendant:
                {
                    if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant)
                    {
                        MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.OnSelected -= TargetSelected;
                    }
                    break;
                }
                case ESelectionCharacterType.Jerry:
                {
                    if (CrowdComponent.Instance.Jerry)
                    {
                        CrowdComponent.Instance.Jerry.gameObject.GetComponent<EventNPC>().Selected -= TargetSelected;
                    }
                    break;
                }
                case ESelectionCharacterType.Karen:
                {
                    if (CrowdComponent.Instance.Karen)
                    {
                        CrowdComponent.Instance.Karen.gameObject.GetComponent<EventNPC>().Selected -= TargetSelected;
                    }
                    break;
                }
                // The three staff types share one branch because they all subscribed to the same
                // TargetStaff.OnSelected, so no type check is needed to remove the handler.
                case ESelectionCharacterType.Maintenance:
                case ESelectionCharacterType.Security:
                case ESelectionCharacterType.Promo:
                {
                    if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff)
                    {
                        MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.OnSelected -= TargetSelected;
                    }
                    break;
                }
                case ESelectionCharacterType.ConventionFloorObject:
                {
                    if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetConventionFloorObject)
                    {
                        MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetConventionFloorObject.OnSelected -= OnTargetSelected;
                    }
                    break;
                }
            }
        }
        #endregion // TutorialDependency Implementation
        #region Methods
        /// <summary>
        /// Parameterless handler shared by the character targets.
        /// </summary>
        private void TargetSelected()
        {
            mIsSatisfied = true;
        }

        /// <summary>
        /// Ignores the object passed in; any selection of the target floor object satisfies the
        /// step.
        /// </summary>
        private void OnTargetSelected(ConventionFloorObject obj)
        {
            mIsSatisfied = true;
        }
        #endregion // Methods
    }
}
