using System.Collections.Generic;

namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// The traits of an AMF3 class already read: its name, its encoding (AMF3.TYPE_OBJECT_*) and its
    /// sealed member names, so later objects can refer to them by index.
    /// </summary>
    public class ClassReference
    {
        public string className;
        public int type;
        public List<string> attributeNames;

        public ClassReference(string className, byte type, List<string> attributeNames)
        {
            this.className = className;
            this.type = type;
            this.attributeNames = attributeNames;
        }
    }
}
