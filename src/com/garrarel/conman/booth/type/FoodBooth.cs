/*
 * Booth template adding meal fields: preparation time, restoration percent, concurrent meals and
 * starting meal count. Its ToString prints only these four, not the inherited booth fields.
 */
namespace com.garrarel.conman.booth.type
{
	[System.Serializable]
	public class FoodBooth : AbstractBooth
	{
        public int mealPreparationTime;
        public int mealRestorationPercent;
        public int concurrentMeals;
        public int startingMealCount;

        public override string ToString()
        {
            return
                "[FoodBooth" +
                " mealPreparationTime=\"" + mealPreparationTime + "\"" +
                ", mealRestorationPercent=\"" + mealRestorationPercent + "\"" +
                ", concurrentMeals=\"" + concurrentMeals + "\"" +
                ", startingMealCount=\"" + startingMealCount + "\"" +
                "]";
        }

    }
}
