/*
 * Polls every 0.5 seconds, on a coroutine hosted by TutorialModule, for a random staff member of
 * category StaffTypeToFind. The result is stored as TargetStaff and the step is then satisfied.
 * When OnlyTargetStaffDoingSpecificTask is set, the pick prefers staff whose assigned task matches
 * the StaffTasks entry selected by TaskIds.
 */
using BelmeZa;
using GameEnums;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class TargetStaffDependency : TutorialDependency
    {
        private const float WaitToFindStaffTime = 0.5f;

        public EStaffs StaffTypeToFind;
        public bool OnlyTargetStaffDoingSpecificTask = false;

        /// <summary>
        /// Candidate tasks per staff category, shared by all instances; index 0 of each list is
        /// ETasks.None.
        /// </summary>
        private static readonly Dictionary<EStaffs, List<ETasks>> StaffTasks = new Dictionary<EStaffs, List<ETasks>>()
        {
            {
                EStaffs.Maintenance, new List<ETasks>()
                { ETasks.None,
                    ETasks.GarbageTakeout, ETasks.Repair,  ETasks.TicketCollection, ETasks.ColorWall,
                    ETasks.GarbageCan, ETasks.Recycle,  ETasks.PhysicalKeyboardPuzzle, ETasks.FloorCleaning
                }
            },
             {
                EStaffs.Promo, new List<ETasks>()
                { ETasks.None,
                    ETasks.BordelAnvil, ETasks.JerrySchedule,  ETasks.ArtistAutograph,
                    ETasks.FakeFirecracker, ETasks.GooglyFill,  ETasks.ToastResharpening
                }
            },
            {
                EStaffs.Security, new List<ETasks>()
                { ETasks.None, ETasks.ShoplifterSearch, ETasks.CamgoDemonstration, ETasks.CamgoTakedown }
            },
        };


        private Coroutine FindTargetStaffCoroutine;
        private WaitForSeconds WaitToFindStaff;

        /// <summary>
        /// Per-instance index into StaffTasks; every entry is 0 here, so the task looked up is
        /// ETasks.None.
        /// </summary>
        private readonly Dictionary<EStaffs, int> TaskIds = new Dictionary<EStaffs, int>() { { EStaffs.Maintenance, 0 },
            { EStaffs.Security, 0 }, { EStaffs.Promo, 0 } };

        protected override void Initialize()
        {
            WaitToFindStaff = new WaitForSeconds(WaitToFindStaffTime);
            FindTargetStaffCoroutine = MonoSingleton<TutorialModule>.Instance.StartCoroutine(FindTargetStaff());
        }

        public override void Cease()
        {
            // Stops a search still running; a finished coroutine has already cleared the handle.
            if(FindTargetStaffCoroutine != null)
            {
                MonoSingleton<TutorialModule>.Instance.StopCoroutine(FindTargetStaffCoroutine);
            }
        }

        IEnumerator FindTargetStaff()
        {
            AbstractStaffController staffFound = null;
            // If StaffTypeToFind is not Maintenance, Promo or Security, ObtainRandomStaff always
            // returns null and polling continues until Cease.
            while (staffFound == null)
            {
                staffFound = ObtainRandomStaff(StaffTypeToFind);
                // The wait follows each attempt, so a found staff member is published about 0.5
                // seconds later.
                yield return WaitToFindStaff;
            }
            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff = staffFound;
            mIsSatisfied = true;
            FindTargetStaffCoroutine = null;
        }

        AbstractStaffController ObtainRandomStaff(EStaffs staffType)
        {
            List<AbstractStaffController> staffList= new List<AbstractStaffController>();
            // Unlisted categories keep the empty list created above, which makes the method return
            // null.
            switch (staffType)
            {
                case EStaffs.Maintenance: staffList = CrowdComponent.Instance.GetMaintenanceStaffList(); break;
                case EStaffs.Promo: staffList = CrowdComponent.Instance.GetPromoStaffList(); break;
                case EStaffs.Security: staffList = CrowdComponent.Instance.GetSecurityStaffList(); break;
            }
            int count = staffList.Count;
            if (count == 0)
            {
                return null;
            }

            if (OnlyTargetStaffDoingSpecificTask)
            {
                List<int> validTargetIndices = new List<int>();
                for (int i = 0; i < count; ++i)
                {
                    AbstractStaffController staff = staffList[i];
                    if (staff.TaskSystem.AssignedTask != null)
                    {
                        // The assigned task's byte referenceId is compared with the target task
                        // cast to byte.
                        if (staff.TaskSystem.AssignedTask.referenceId == (byte)StaffTasks[staffType][TaskIds[staffType]])
                        {
                            validTargetIndices.Add(i);
                        }
                    }
                    else if ((byte)StaffTasks[staffType][TaskIds[staffType]] == 0)
                    {
                        validTargetIndices.Add(i);
                    }
                }
                count = validTargetIndices.Count;
                if (count > 0)
                {
                    return staffList[validTargetIndices[Random.Range(0, count)]];
                }
            }
            // When filtering finds no match, count is 0 here; Unity's Random.Range(0, 0) returns
            // 0, so staffList[0] is returned.
            return staffList[Random.Range(0, count)];
        }
    }
}
