/*
 * Passes Unity's data folder path, UnityEngine.Application.dataPath, through the IApplication
 * interface unchanged.
 */
namespace BelmeZa.AtlasMaker.Bridge
{
    public class Application : IApplication
    {
        public Application()
        {
            
        }

        public string dataPath
        {
            get { return UnityEngine.Application.dataPath; }
        }
    }
}
