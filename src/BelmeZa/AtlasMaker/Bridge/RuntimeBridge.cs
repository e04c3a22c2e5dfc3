/*
 * Holds one static IRuntimeBridge that gives access to a logger, the application data path and the
 * resolution name. Init replaces it with any implementation. Otherwise Self creates a default
 * bridge on first read, which wraps Unity's logger and uses the Application and Resolution
 * bridges.
 */
namespace BelmeZa.AtlasMaker.Bridge
{
    public class RuntimeBridge : IRuntimeBridge
    {
        protected RuntimeBridge()
        {
            Logger = new Logger(UnityEngine.Debug.logger);
            Application = new Application();
            Resolution = new Resolution();
        }

        private static IRuntimeBridge s_Self;

        public BelmeZa.AtlasMaker.Interface.ILogger Logger { get; set; }

        public IApplication Application { get; set; }

        public IResolution Resolution { get; set; }

        public static void Init(IRuntimeBridge aInstance)
        {
            s_Self = aInstance;
        }

        public static IRuntimeBridge Self
        {
            get
            {
                return s_Self ?? (s_Self = new RuntimeBridge());
            }
        }

    }
}
