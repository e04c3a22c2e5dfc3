using System;

namespace com.garrarel.snowstorm.template
{
    /// <summary>
    /// The base of every template: game rules read from the template files. Id is the census id
    /// of the file it was read from; Name is the readable name the file gives.
    /// </summary>
    [Serializable]
    public abstract class Template
    {
        public string Id;

        public string Name;
    }
}
