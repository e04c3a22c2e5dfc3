/*
 * Booth template adding only an attendee line capacity, which is the only field its ToString
 * prints.
 */
namespace com.garrarel.conman.booth.type
{
	[System.Serializable]
	public class VipBooth : AbstractBooth
	{
        public int attendeeLineCapacity;

        public override string ToString()
        {
            return
                "[VipBooth" +
                " attendeeLineCapacity=\"" + this.attendeeLineCapacity + "\"" +
                "]";
        }

    }
}
