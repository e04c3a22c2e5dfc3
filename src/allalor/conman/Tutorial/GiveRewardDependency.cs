/*
 * Gives the player a reward when its step starts and is satisfied at once. Initialize builds
 * RewardToGiveData from RewardType, RewardSpecificID and Amount, may then replace the quantity
 * with a cost looked up from booth or staff task templates, and hands the result to RewardModule.
 */
using System.Collections.Generic;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.inventory.staff.task;
using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
    public class GiveRewardDependency : TutorialDependency
    {
        #region Properties
        public RewardData RewardToGiveData;

        public ERewardType RewardType;
        public int RewardSpecificID;
        public int Amount = 1;

        public EGRD_AmountToGiveType AmountToGiveType = EGRD_AmountToGiveType.ByQuantity;
        public int BoothID;
        public EGRD_BoothCostType BoothCostType = EGRD_BoothCostType.BoothCost;
        public int StaffTaskReferenceID;
        #endregion // Properties

        /// <summary>
        /// Picks where the quantity comes from: the Amount field, a booth template, or a staff task
        /// template.
        /// </summary>
        public enum EGRD_AmountToGiveType
        {
            ByQuantity,
            ByBoothID,
            ByStaffTaskID,
        }
        /// <summary>
        /// Which booth cost is used when AmountToGiveType is ByBoothID: the build cost, or a repair
        /// or rush cost derived from the booth's building time.
        /// </summary>
        public enum EGRD_BoothCostType
        {
            BoothCost,
            RepairCost,
            SpeedUpCost,
        }

        #region TutorialDependency Implementation
        protected override void Initialize()
        {
            RewardToGiveData = new RewardData()
            {
                Quantity = Amount, SpecificId = RewardSpecificID, Type = RewardType
            };

            // Starts at Amount so an unmatched BoothID or StaffTaskReferenceID falls back to the
            // plain quantity.
            int tAmount = Amount;
            if (AmountToGiveType == EGRD_AmountToGiveType.ByBoothID)
            {
                List<AbstractBooth> tBooths = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<AbstractBooth>();
                int tBoothsCount = tBooths.Count;
                for (int i = 0; i < tBoothsCount; i++)
                {
                    if (tBooths[i].referenceId == BoothID)
                    {
                        switch (BoothCostType)
                        {
                            case EGRD_BoothCostType.BoothCost:
                                tAmount = tBooths[i].buildCost;
                                break;
                            case EGRD_BoothCostType.RepairCost:
                                tAmount = MonoSingleton<EconomyModule>.Instance.GetRepairCostForRemainingTime(tBooths[i].buildingTime);
                                break;
                            case EGRD_BoothCostType.SpeedUpCost:
                                tAmount = MonoSingleton<EconomyModule>.Instance.GetRushCostForRemainingTime(tBooths[i].buildingTime);
                                break;
                        }

                        // Stops at the first template whose referenceId matches.
                        break;
                    }
                }
            }
            else if (AmountToGiveType == EGRD_AmountToGiveType.ByStaffTaskID)
            {
                List<StaffTask> tStaffTasks = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<StaffTask>();
                int tStaffTaskCount = tStaffTasks.Count;
                for (int i = 0; i < tStaffTaskCount; i++)
                {
                    if (StaffTaskReferenceID == tStaffTasks[i].referenceId)
                    {
                        // The rush cost is computed from the task's full duration.
                        tAmount = MonoSingleton<EconomyModule>.Instance.GetRushCostForRemainingTime(tStaffTasks[i].duration);
                        break;
                    }
                }
            }

            // Overwrites the quantity set above; for example, Amount 1 with BoothCost and a
            // matching booth whose buildCost is 500 gives 500.
            RewardToGiveData.Quantity = tAmount;

            MonoSingleton<RewardModule>.Instance.GiveReward(RewardToGiveData, false);

            // Satisfied right after giving, so the step does not wait on anything.
            mIsSatisfied = true;
        }

        public override void Cease()
        {
        }
        #endregion // TutorialDependency Implementation
    }
}
