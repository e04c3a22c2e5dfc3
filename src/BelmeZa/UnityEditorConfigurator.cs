using System.IO;
using log4net.Config;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// A log4net XML configuration kept as an asset; Init applies it to the game's log4net repository.
    /// </summary>
    public class UnityEditorConfigurator : ScriptableObject
    {
        public TextAsset m_ConfigFile;

        public void Init()
        {
            using (MemoryStream stream = new MemoryStream(m_ConfigFile.bytes))
                XmlConfigurator.Configure(log4net.LogManager.GetRepository(typeof(UnityEditorConfigurator).Assembly), stream);
        }
    }
}
