using System.IO;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>A log4net file appender whose File is relative to one of the platform's folders.</summary>
    public class FileAppender : log4net.Appender.FileAppender
    {
        public enum RootDirOptions
        {
            PersistentDataPath
        }

        public RootDirOptions PathRoot { get; set; }

        public override void ActivateOptions()
        {
            string root = Application.persistentDataPath;
            Directory.CreateDirectory(root);
            File = Path.Combine(root, File);
            base.ActivateOptions();
        }
    }
}
