/*
 * Finds the first convention floor object that meets every criterion selected by SelectionMask and
 * publishes it as TargetConventionFloorObject. The criteria are tag, layer, name, template id,
 * booth theme and booth type. A coroutine on TutorialModule rescans the floor object list every
 * 0.5 seconds until a match exists, then satisfies the step.
 */
using UnityEngine;
using System.Collections.Generic;

using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
    public class TargetConventionFloorObjectDependency : TutorialDependency
    {
        /// <summary>
        /// Bit flags matched against EConferenceElementSelectionType values; each criterion whose
        /// bits are all set here must pass.
        /// </summary>
        public int SelectionMask;
        public string TagOfSelectionELement;
        public string NameOfSelectionElement;
        public EBoothTheme BoothTheme;
        public EBoothType BoothType;
        public int BoothTemplateID;
        /// <summary>
        /// Used by the ByLayer check: the object's layer bit must already be set in this mask.
        /// </summary>
        public LayerMask LayerMashOfSelectionElement;

        private ConventionFloorObject TargetObject;
        private Coroutine FindTargetConventionFloorObjectCoroutine;
        private WaitForSeconds FindTargetConventionFloorObjectWait;

        protected override void Initialize()
        {
            // The base Initialize shown is empty.
            base.Initialize();
            FindTargetConventionFloorObjectWait = new WaitForSeconds(0.5f);
            FindTargetConventionFloorObjectCoroutine = MonoSingleton<TutorialModule>.Instance.StartCoroutine(FindTargetConventionFloorObject());
        }

        public override void Cease()
        {
            if (FindTargetConventionFloorObjectCoroutine != null)
            {
                MonoSingleton<TutorialModule>.Instance.StopCoroutine(FindTargetConventionFloorObjectCoroutine);
                FindTargetConventionFloorObjectCoroutine = null;
            }
        }

        System.Collections.IEnumerator FindTargetConventionFloorObject()
        {
            // Uses Unity's object truth test, so a destroyed target also counts as missing.
            while (!TargetObject)
            {
                int numbCFOs = MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList.Count;
                for (int i = 0; i < numbCFOs; ++i)
                {
                    if (IsValidConferenceFloorItemToSelect(MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList[i]))
                    {
                        // The chained assignment both ends this loop and publishes the object to
                        // the tutorial asset.
                        TargetObject = MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetConventionFloorObject = MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList[i];
                        break;
                    }
                }
                // The wait also runs after a match, so the step is satisfied about 0.5 seconds
                // after the object is found.
                yield return FindTargetConventionFloorObjectWait;
            }
            mIsSatisfied = true;
            FindTargetConventionFloorObjectCoroutine = null;
        }

        private bool IsValidConferenceFloorItemToSelect(ConventionFloorObject objectToSelect)
        {
            // Starts true, so a mask selecting no criteria accepts the first floor object in the
            // list.
            bool isValidSelection = true;
            foreach(EConferenceElementSelectionType selectionType in System.Enum.GetValues(typeof(EConferenceElementSelectionType)))
            {
                // The test passes only when all of the member's bits are in the mask; a member
                // whose value is 0 would pass for every mask.
                if ((SelectionMask & (int)selectionType) == (int)selectionType)
                {
                    switch(selectionType)
                    {
                        case EConferenceElementSelectionType.ByTag:
                            if(!objectToSelect.CompareTag(TagOfSelectionELement))
                            {
                                isValidSelection = false;
                            }
                            break;
                        case EConferenceElementSelectionType.ByLayer:
                            // OR-ing the object's layer bit leaves the mask unchanged only if that
                            // bit is already set; for example, layer 8 adds 256, which passes only
                            // if the mask includes 256.
                            if((LayerMashOfSelectionElement.value | (1 << objectToSelect.gameObject.layer)) != LayerMashOfSelectionElement.value)
                            {
                                isValidSelection = false;
                            }
                            break;
                        case EConferenceElementSelectionType.ByName:
                            if (!objectToSelect.name.Equals(NameOfSelectionElement))
                            {
                                isValidSelection = false;
                            }
                            break;
                        case EConferenceElementSelectionType.ByID:
                            if (objectToSelect.ReferenceIdentifier != BoothTemplateID)
                            {
                                isValidSelection = false;
                            }
                            break;
                        case EConferenceElementSelectionType.ByBoothTheme:
                            // Both booth checks read BoothController from the object without a
                            // null check.
                            if (!objectToSelect.BoothController.BoothTheme.Equals(BoothTheme))
                            {
                                isValidSelection = false;
                            }
                            break;
                        case EConferenceElementSelectionType.ByBoothType:
                            if (!objectToSelect.BoothController.BoothType.Equals(BoothType))
                            {
                                isValidSelection = false;
                            }
                            break;
                    }
                }
            }
            return isValidSelection;
        }
    }
}
