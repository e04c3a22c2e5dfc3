/*
 * Serializable base template for characters: a reference id and string, a gender code, an asset
 * path and name, skeleton and skin names, and a dialog scale. Subclass ToString methods print only
 * their own fields.
 */
namespace com.garrarel.conman.character.type
{
	[System.Serializable]
	public class AbstractCharacter : com.garrarel.snowstorm.template.Template
    {
        public int referenceId;
        public string referenceString;
        public int gender;
        public string assetPath;
        public string assetName;
		public string skeletonName;
		public string skinName;
        /// <summary>
        /// A newly constructed character has a dialog scale of 220.
        /// </summary>
        public int dialogScale = 220;


        public override string ToString()
        {
            return
                "[AbstractCharacter" +
                " referenceId=\"" + this.referenceId + "\"" +
                ", referenceString=\"" + this.referenceString + "\"" +
                ", gender=\"" + this.gender + "\"" +
                ", assetPath=\"" + this.assetPath + "\"" +
                ", assetName=\"" + this.assetName + "\"" +
                ", skeletonName=\"" + this.skeletonName + "\"" +
                ", skinName=\"" + this.skinName + "\"" +
                ", dialogScale=\"" + dialogScale + "\"" +
                "]";
        }
    }
}
