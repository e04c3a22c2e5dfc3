/*
 * Scans a sphere around this object for colliders on the Default and Interactive layers and raises
 * a typed event for each tagged object it finds. Update runs each scan on a schedule that advances
 * by checkInterval while IsDetecting is true. Each scan fills a shared static buffer and maps each
 * collider's tag to the component its event carries. The IAttendantComponent callbacks do nothing
 * here.
 */
using UnityEngine;

namespace com.garrarel.conman.convention.attendee
{
    public class ConventionAssetDetector : MonoBehaviour, IAttendantComponent
    {
        const string SUPERFAN_TAG = "Superfan";
        const string ALIEN_TAG = "Alien";
        const string CRITTER_TAG = "Critter";
        const string VOMIT_PUDDLE = "VomitPuddle";
        const string GARBAGE_ODOR_TAG = "GarbageOdor";
        const int MAX_OVERLAPS = 32;

        /// <summary>
        /// Shared by every detector instance. OverlapSphereNonAlloc writes at most 32 colliders
        /// into it and drops any further overlaps, so its contents are only valid until the next
        /// scan by any detector.
        /// </summary>
        static readonly Collider[] hits = new Collider[MAX_OVERLAPS];

        public event System.Action<SuperfanController> SuperfanDetected;
        public event System.Action<EnemyController> AlienDetected;
        public event System.Action<CritterController> CritterDetected;
        public event System.Action<VomitController> VomitPuddleDetected;
        public event System.Action<GarbageBin> GarbageOdorDetected;

        float mNextCheckTime = 0;

        Transform cachedTransform;
        public LayerMask mask;
        public float radius = 3f;
        public float checkInterval = 0.5f;
        public bool IsDetecting = true;

        public void StopDetecting()
        {
            IsDetecting = false;
        }

        public void StartDetecting()
        {
            IsDetecting = true;
        }

        void Awake()
        {
            // Runs before Start, so this replaces any mask assigned in the Inspector.
            mask = LayerMask.GetMask("Default", "Interactive");
        }

        void Start()
        {
            // The first scan happens one interval after Start, not on the first frame.
            mNextCheckTime = Time.time + checkInterval;
            cachedTransform = transform;
        }

        void Update()
        {
            if (!IsDetecting)
                return;
            if (Time.time < mNextCheckTime)
                return;
            // Adding to the scheduled time rather than to Time.time keeps a steady cadence. With
            // interval 0.5, a scheduled time of 1.0 and Time.time at 2.2, the next time becomes
            // 1.5, so scans repeat on the following frames until the schedule catches up.
            mNextCheckTime += checkInterval;
            int count = Physics.OverlapSphereNonAlloc(cachedTransform.position, radius, hits, mask.value);
            for (int i = 0; i < count; i++)
            {
                Collider c = hits[i];
                // Only the first matching tag in this chain raises an event. If GetComponent finds
                // no such component, it returns null and that null is passed to the handlers.
                if (c.CompareTag(SUPERFAN_TAG))
                {
                    RaiseSuperfanDetected(c.GetComponent<SuperfanController>());
                }
                else if (c.CompareTag(ALIEN_TAG))
                {
                    RaiseAlienDetected(c.GetComponent<EnemyController>());
                }
                else if (c.CompareTag(CRITTER_TAG))
                {
                    RaiseCritterDetected(c.GetComponent<CritterController>());
                }
                else if (c.CompareTag(VOMIT_PUDDLE)) 
                {
                    RaiseVomitPuddleDetected(c.GetComponent<VomitController>());
                }
                if (c.CompareTag(GARBAGE_ODOR_TAG))
                {
                    // GetComponentInParent looks on the collider's own object and then up its
                    // parents, so the odor collider can sit on a child of the bin.
                    RaiseGarbageOdorDetected(c.GetComponentInParent<GarbageBin>());
                }
            }
        }

        void RaiseSuperfanDetected(SuperfanController aSuperfan)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (SuperfanDetected != null)
                SuperfanDetected(aSuperfan);
        }

        void RaiseAlienDetected(EnemyController aEnemy)
        {
            if (AlienDetected != null)
                AlienDetected(aEnemy);
        }

        void RaiseCritterDetected(CritterController aCritter)
        {
            if (CritterDetected != null)
                CritterDetected(aCritter);
        }

        void RaiseVomitPuddleDetected(VomitController vomitController)
        {
            if (VomitPuddleDetected != null)
                VomitPuddleDetected(vomitController);
        }

        void RaiseGarbageOdorDetected(GarbageBin aGarbageBin)
        {
            if (GarbageOdorDetected != null)
                GarbageOdorDetected(aGarbageBin);
        }

        #region IAttendantComponent

        public void OnEnterConvention(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfiguration, AttendantController aController = null)
        {
        }

        public void OnLeaveConvention()
        {
        }

        public void OnFeaverModeStarted()
        {
        }

        public void OnFeaverModeEnded()
        {
        }

        #endregion

    }
}
