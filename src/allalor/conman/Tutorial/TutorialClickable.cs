/*
 * Tutorial steps find clickable objects by Identifier through a static map: each component
 * registers itself on Start and unregisters on destroy, and Get returns the registered one or
 * null.
 */
using allalor.conman.input;
using Allalor.ConMan.Tutorial;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Windows;

namespace Allalor.ConMan.Tutorial
{
    public class TutorialClickable : MonoBehaviour
    {
        public string Identifier;
        public ClickDetector ClickDetector;
        /// <summary>
        /// Selection order read at Start so RestoreSelectionOrder can undo any change a tutorial
        /// step makes to the detector.
        /// </summary>
        private EInputSelectionOrder mOriginalSelectionOrder;

        private void OnDestroy()
        {
            TutorialClickableUtil.Unregister(this);
        }

        private void Start()
        {
            // Without a detector on the field or this object, the component never registers, so
            // Get cannot find it.
            if (ClickDetector == null)
            {
                ClickDetector = this.GetComponent<ClickDetector>();
                if (ClickDetector == null)
                {
                    return;
                }
            }

            this.mOriginalSelectionOrder = ClickDetector.SelectionOrder;
            TutorialClickableUtil.Register(this);
        }

        public void RestoreSelectionOrder()
        {
            this.ClickDetector.SelectionOrder = this.mOriginalSelectionOrder;
        }
    }

    public static class TutorialClickableUtil
    {
        /// <summary>
        /// Static, so entries persist across scene loads until their component is destroyed; a null
        /// Identifier makes these dictionary calls throw ArgumentNullException.
        /// </summary>
        private static readonly Dictionary<string, TutorialClickable> ClickableMap = new Dictionary<string, TutorialClickable>();

        public static void Register(TutorialClickable aInstance)
        {
            // The first registration wins; duplicates are ignored, and unregistering a duplicate
            // leaves the entry of the one that got in.
            if (!ClickableMap.ContainsKey(aInstance.Identifier))
            {
                ClickableMap.Add(aInstance.Identifier, aInstance);
            }
        }

        public static void Unregister(TutorialClickable aInstance)
        {
            // OnDestroy calls this even for components that never registered; the reference check
            // makes that remove nothing.
            if (ClickableMap.TryGetValue(aInstance.Identifier, out var registered) && ReferenceEquals(registered, aInstance))
            {
                ClickableMap.Remove(aInstance.Identifier);
            }
        }

        public static TutorialClickable Get(string aIdentifier)
        {
            return ClickableMap.TryGetValue(aIdentifier, out var clickable) ? clickable : null;
        }
    }
}
