/*
 * Lets scene objects offer themselves as tutorial pointer targets by registering in a static map
 * keyed by Identifier; Get reads that map and returns null for unknown keys. A pointable registers
 * in Awake when its TutorialReferenceId is 0 or its tutorial is already active. If its tutorial is
 * incoming, it waits for the matching TutorialStarted, and otherwise it never registers. OnDestroy
 * drops the subscription and the pointable's own map entry.
 */
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class TutorialPointable : MonoBehaviour
    {
        public string Identifier;

        public ETutorialPointerOrientation Orientation;

        public int TutorialReferenceId;

        private void OnDestroy()
        {
            if (TutorialModule.IsInstantiated)
                TutorialModule.Instance.TutorialStarted -= OnTutorialStarted;

            TutorialPointerUtil.Unregister(this);
        }

        private void Awake()
        {
            if (TutorialReferenceId == 0)
            {
                TutorialPointerUtil.Register(this);

                return;
            }

            if (TutorialModule.Instance.IsTutorialActive(TutorialReferenceId))
            {
                TutorialPointerUtil.Register(this);

                return;
            }

            if (!TutorialModule.Instance.IsTutorialIncoming(TutorialReferenceId))
                return;

            TutorialModule.Instance.TutorialStarted += OnTutorialStarted;
        }

        private void OnTutorialStarted(int aTutorialReferenceId)
        {
            // Ignores other tutorials starting. Once its own tutorial starts, the handler
            // unsubscribes itself so that it registers only once.
            if (aTutorialReferenceId != TutorialReferenceId)
                return;

            TutorialModule.Instance.TutorialStarted -= OnTutorialStarted;

            TutorialPointerUtil.Register(this);
        }
    }

    public static class TutorialPointerUtil
    {
        private static readonly System.Collections.Generic.Dictionary<string, TutorialPointable> PointerMap = new System.Collections.Generic.Dictionary<string, TutorialPointable>();

        public static void Register(TutorialPointable aInstance)
        {
            // The first instance to register an identifier keeps it; later duplicates are ignored
            // rather than replacing it or throwing.
            if (!PointerMap.ContainsKey(aInstance.Identifier))
                PointerMap.Add(aInstance.Identifier, aInstance);
        }

        public static void Unregister(TutorialPointable aInstance)
        {
            // Removes only the entry held by this instance, so a destroyed duplicate that never
            // got in leaves the entry of the one that did.
            var registered = default(TutorialPointable);
            if (PointerMap.TryGetValue(aInstance.Identifier, out registered) && ReferenceEquals(registered, aInstance))
                PointerMap.Remove(aInstance.Identifier);
        }

        public static TutorialPointable Get(string aIdentifier)
        {
            var pointable = default(TutorialPointable);

            return PointerMap.TryGetValue(aIdentifier, out pointable) ? pointable : null;
        }
    }
}
