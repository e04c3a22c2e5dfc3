/*
 * On Awake, runs the assigned configurator's Init only when no marked ILogsConfig class exists;
 * touching Debug first runs its own startup configuration.
 */
using UnityEngine;

namespace BelmeZa
{
    [AllalorManager]
    class LogsInitializationManager : MonoBehaviour
    {
        public UnityEditorConfigurator m_LogsConfiguration;

        void Awake()
        {
            if (global::Debug.FindLogsConfigClass() == null && m_LogsConfiguration != null) { m_LogsConfiguration.Init(); }
        }
    }
}
