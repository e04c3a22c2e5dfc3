/*
 * Keeps a queue of error and fatal log messages and shows them one at a time in an on-screen
 * popup, each for a ten-second countdown unless the user pins it. Init subscribes
 * OnNewLoggingEvent to the logging listener and replays its history, so errors logged before the
 * popup existed are queued too. Update moves to the next queued message when the current one times
 * out or is closed. OnGUI measures the elapsed time and draws the panel, but only while the
 * console screen is not open. ActivateAlertError creates or destroys the single popup object, and
 * destroying it unsubscribes from the listener in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Alert popup for errors.
    /// </summary>
    public class ConsolePlusAlert : MonoSingleton<ConsolePlusAlert>
    {
        /// <summary>
        /// Seconds each error stays on screen. Update compares m_CurrentTime against it to decide
        /// when to move on, and the countdown button shows what remains of it.
        /// </summary>
        private const float TIME_DISPLAY = 10;

        #region General Members

        /// <summary>
        /// Realtime clock value at which the current log started showing; OnGUI derives
        /// m_CurrentTime as now minus this.
        /// </summary>
        private float m_TimeRef = 0;
        /// <summary>
        /// Set when the user presses the countdown button. While true the popup stays up and Update
        /// does not advance, until Close clears it.
        /// </summary>
        private bool m_KeepDisplay = false;        
        /// <summary>
        /// Sizes are read from the screen once, when the component is initialized, so later
        /// resolution changes are not picked up.
        /// </summary>
        private float m_SizeButton;
        private float m_SizePanelLogHeight;
        private float m_SizePanelLogWidth;
        /// <summary>
        /// Index into mLogs of the error being shown. Starting at -1 means the first Update that
        /// finds a stored error moves it to 0.
        /// </summary>
        private int m_CurrentLogDisplay = -1;
        /// <summary>
        /// Starting at TIME_DISPLAY marks the popup as hidden, so nothing is drawn before Update
        /// picks a log.
        /// </summary>
        private float m_CurrentTime = TIME_DISPLAY;

        #endregion

        #region Public Static Accessors

        /// <summary>
        /// Static, so it is shared by every instance; OnGUI reads it on each pass, so a change
        /// applies at the next repaint.
        /// </summary>
        private static Color m_ColorText = Color.red;

        /// <summary>
        /// Use this static property to set the color of AlertText:
        /// </summary>
        /// <value>The color of the alert text.</value>
        public static Color ColorAlertText
        {
            set { m_ColorText = value; }
        }

        #endregion

        #region Initialization

        public ConsolePlusAlert()
        {
        }

        protected override void Init()
        {
            // Buttons are a tenth of the screen height and the panel is full width and three
            // tenths high; for example, 1920x1080 gives 108-pixel buttons and a 1920x324 panel.
            m_SizeButton = Screen.height * 0.1f;
            m_SizePanelLogHeight = Screen.height * 0.3f;
            m_SizePanelLogWidth = Screen.width;

            // Registers the OnNewLoggingEvent method of this instance to receive
            // LoggingEvent messages from the logging framework:
            Log4NetListener.SubscribeToLoggingEvents(OnNewLoggingEvent);

            // Replay the LoggingEvents we might have already received:
            List<ConsolePlusEvent> history = new List<ConsolePlusEvent>(Log4NetListener.GetHistory());
            // Replayed events go through the same level filter as live ones, and the loop walks a
            // copy of the history.
            foreach (ConsolePlusEvent loggingEvent in history)
            {
                OnNewLoggingEvent(null, loggingEvent);
            }

            if (Application.isPlaying)
            {
                // Keeps the popup through scene loads; the call is made only in play mode.
                DontDestroyOnLoad(gameObject);
            }
        }

        #endregion

        #region Outputs

        protected void OnDestroy()
        {
            // Unsubscribing comes before the list is cleared and set to null, so this instance is
            // no longer registered when its log storage is dropped.
            Log4NetListener.UnsubscribeFromLoggingEvents(OnNewLoggingEvent);

            mLogs.Clear();
            mLogs = null;

            // Destroy the base:
            base.OnDestroy();
        }

        private void Update()
        {
            // Advances only when the current log has timed out or been closed and is not pinned.
            // With no newer error, the index stays put and m_CurrentTime stays at or above
            // TIME_DISPLAY, so nothing is drawn. For example, index 0 with three stored logs
            // becomes 1, and the timer restarts from the current realtime.
            if (m_CurrentTime >= TIME_DISPLAY && !m_KeepDisplay)
            {
                if(m_CurrentLogDisplay < mLogs.Count - 1)
                {
                    m_CurrentTime = 0.0f;
                    m_TimeRef = Time.realtimeSinceStartup;
                    m_CurrentLogDisplay++;
                }
            }
        }

        /// <summary>
        /// Formatted error and fatal messages in arrival order; 256 is only the starting capacity,
        /// and entries are removed only in OnDestroy.
        /// </summary>
        List<string> mLogs = new List<string>(256);
        /// <summary>
        /// One scroll position serves all logs and is not reset when the shown log changes.
        /// </summary>
        Vector2 mScrollPos = Vector2.one;

        private void OnGUI()
        {
            if (m_CurrentTime < TIME_DISPLAY || m_KeepDisplay)
            {
                // Don't display if the console is opened
                if (!MonoSingleton<ConsolePlusScreen>.IsInstantiated)
                {
                    // Elapsed time is refreshed only here, so it does not advance while the
                    // console screen exists.
                    m_CurrentTime = Time.realtimeSinceStartup - m_TimeRef;

                    GUILayout.BeginHorizontal(GUI.skin.box, GUILayout.Height(m_SizePanelLogHeight), GUILayout.Width(m_SizePanelLogWidth));

                    GUIStyle style = new GUIStyle()
                    {
                        fontStyle = FontStyle.Bold,
                        fontSize = 18,
                    };

                    style.normal.textColor = m_ColorText;

                    GUILayout.BeginVertical();
                    {
                        // Current Log / Total Log
                        GUILayout.Label(new GUIContent((m_CurrentLogDisplay + 1) + " / " + mLogs.Count), style);

                        GUILayout.FlexibleSpace();

                        // Close
                        if (GUILayout.Button("Close", GUILayout.Width(m_SizeButton), GUILayout.Height(m_SizeButton)))
                        {
                            // Forcing the timer to TIME_DISPLAY ends this log; the next Update
                            // shows the following error if one is stored, otherwise the popup
                            // hides.
                            m_CurrentTime = TIME_DISPLAY;
                            m_KeepDisplay = false;
                        }

                        // Counter
                        if (!m_KeepDisplay)
                        {
                            // Remaining seconds with one decimal: at 3.46 seconds elapsed the
                            // button reads 6.5, and pressing it pins the popup.
                            float time = TIME_DISPLAY - m_CurrentTime;
                            string counter = time.ToString("0.0");
                            if (GUILayout.Button(counter, GUILayout.Width(m_SizeButton), GUILayout.Height(m_SizeButton)))
                            {
                                m_KeepDisplay = true;
                            }
                        }

                        // Open
                        if (m_KeepDisplay)
                        {
                            if (GUILayout.Button("Console", GUILayout.Width(m_SizeButton), GUILayout.Height(m_SizeButton)))
                            {
                                // Opens the console screen; while it is instantiated, OnGUI skips
                                // drawing this popup.
                                ConsolePlusScreen.ActivateDebuggerDevice(true, true);
                            }
                        }
                    }
                    GUILayout.EndVertical();


                    style.fontSize = 15;

                    // ----- Display Error
                    mScrollPos = GUILayout.BeginScrollView(mScrollPos);
                    {
                        // Each string Crop returns for the current message is drawn as its own
                        // label.
                        List<string> list = LogMessageUtils.Crop(mLogs[m_CurrentLogDisplay]);
                        foreach (string item in list)
                        {
                            GUILayout.Label(item, style);
                        }
                    }
                    GUILayout.EndScrollView();

                    GUILayout.EndHorizontal();
                }
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Invocation to enable the alert window.
        /// </summary>
        /// <param name="aActivate">If set to <c>true</c> active.</param>
        public static void ActivateAlertError(bool aActivate, bool aEvenIfInEditor = false)
        {
            // Creates the popup object only when none exists, and outside the editor unless
            // aEvenIfInEditor is set; activating again while an instance exists does nothing.
            if (!MonoSingleton<ConsolePlusAlert>.IsInstantiated && aActivate)
            {
                if (aEvenIfInEditor || !Application.isEditor)
                {
                    GameObject popup = new GameObject("_AlertPopup");
                    popup.AddComponent<ConsolePlusAlert>();
                }
            }

            if (!aActivate && MonoSingleton<ConsolePlusAlert>.IsInstantiated)
            {
                // Destroys the object at once rather than at the end of the frame, which runs
                // OnDestroy and unsubscribes from the listener.
                DestroyImmediate(MonoSingleton<ConsolePlusAlert>.Instance.gameObject);
            }
        }

        #endregion

        public void OnNewLoggingEvent(object aSender, ConsolePlusEvent aLogEvt)
        {
            // Only Error and Fatal events are stored; other levels are ignored. The stored text is
            // the laid-out message, followed by one tab-indented line per stack frame when
            // location information exists.
            switch (aLogEvt.LevelIndex)
            {
                case LevelIndices.Fatal:
                case LevelIndices.Error:
                {
                    System.Text.StringBuilder messageBuilder = new System.Text.StringBuilder();

                    // Append the rendered message:
                    ConsolePlusRendering.RenderLaidOutMessage(messageBuilder, aLogEvt);

                    // Append stack trace if present:
                    if (aLogEvt.LocationInformation != null)
                    {
                        ConsolePlusRendering.RenderStackFrames(messageBuilder, aLogEvt);
                    }

                    mLogs.Add(messageBuilder.ToString());
                }
                break;
            }
        }
    }
}
