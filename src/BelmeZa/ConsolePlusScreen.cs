/*
 * Shows an on-screen log console drawn with Unity's immediate-mode GUI. It subscribes to
 * Log4NetListener and keeps three bounded queues: every received event in m_RawLogs, the events
 * that pass the per-level filter in m_FilteredLogs, and the rendered text lines of those events in
 * m_Logs. New events arrive through OnNewLoggingEvent. Changing a level filter rebuilds both
 * derived queues from the raw events through ReFilterLogs, while changing a display option only
 * re-renders the text through ReRenderLogs. Visibility, scroll focus, level filters and text color
 * are static, so they carry over when the component is destroyed and created again.
 */
using System;
using System.Collections.Generic;
using System.Text;

using BelmeZa.Extension.Unity;
using UnityEngine;

using Screen = UnityEngine.Screen;

namespace BelmeZa{

	/// <summary>
	/// One component draws the toolbar, the log scroll view and the options window from OnGUI, and
	/// reaches the running instance through the MonoSingleton base.
	/// </summary>
	public class ConsolePlusScreen
		:	MonoSingleton<ConsolePlusScreen>
	{
		#region Constants

		private const float DPI_REF = 96f;
		/// <summary>
		/// Cap on each of the three queues: events for m_RawLogs and m_FilteredLogs, but rendered
		/// lines for m_Logs.
		/// </summary>
		private const int LOG_CAPACITY = 1024;

        // the buttons height, in inches (ie, 0.5 is 50% of an inch, which is ~48pixel)
        private const float TABS_BUTTON_HEIGHT = 0.26041666f;
        
        // the buttons width, in inches (ie, 1.0 is an inch, which is 96pixel)
		private const float TABS_BUTTON_WIDTH = 0.36458334f;

        /// <summary>
        /// Pixel size, not scaled by Screen.dpi, and used as both the width and the height of every
        /// options-window button.
        /// </summary>
        private const float BUTTON_WIDTH = 96f;
        private const int NB_COLORS = 7;
        private const int BUTTON_MARGIN = 4;
        /// <summary>
        /// Float copies used to size the color grid: 96 * 7 + 4 * 6 = 696 pixels wide.
        /// </summary>
        private const float NB_COLORS_F = 7f;
        private const float BUTTON_MARGIN_F = 4f;

		/// <summary>
		/// Indexed by m_CurrentLogTextColorIndex, in the same order as m_ColorStrings. Slot 0 is
		/// the one overwritten by the LogTextColor setter.
		/// </summary>
		private static readonly Color[] m_LogTextColors =
		{
			Color.gray,
			Color.red,
			Color.green,
			Color.blue,
			Color.yellow,
			Color.black,
			Color.white
		};

		/// <summary>
		/// Grid labels, each tinted with its own color. They are built once during type
		/// initialization, so the Custom label keeps the color that slot 0 held at that moment.
		/// </summary>
		private static readonly string[] m_ColorStrings =
		{
			"<color=" + m_LogTextColors[0].ToColorTagExt() + ">Custom</color>",
			"<color=" + m_LogTextColors[1].ToColorTagExt() + ">Red</color>",
			"<color=" + m_LogTextColors[2].ToColorTagExt() + ">Green</color>",
			"<color=" + m_LogTextColors[3].ToColorTagExt() + ">Blue</color>",
			"<color=" + m_LogTextColors[4].ToColorTagExt() + ">Yellow</color>",
			"<color=" + m_LogTextColors[5].ToColorTagExt() + ">Black</color>",
			"<color=" + m_LogTextColors[6].ToColorTagExt() + ">White</color>"
		};

		/// <summary>
		/// Indexed by (int)LevelIndex, so the entries must follow the LevelIndices order Debug to
		/// Fatal, with values 0 to 4.
		/// </summary>
		private static readonly string[] m_PictoByLevelMap =
		{
			"<color=blue>(!}</color>", // LOG4NET_DEBUG
			"<color=green>(i)</color>", // LOG4NET_INFO
			"<color=orange>/!\\</color>", // LOG4NET_WARN
			"<color=red>[x]</color>",   // LOG4NET_ERROR
			"<color=purple>[X]</color>"    // LOG4NET_FATAL
		};
		/// <summary>
		/// The i-th label belongs to the toggle for m_LogLevelFilter[i] in the options window.
		/// </summary>
		private static readonly string[] m_LevelLabels =
		{
			"DEBUG\n<b>" + m_PictoByLevelMap[(int)LevelIndices.Debug] + "</b>",
			"INFO\n<b>" + m_PictoByLevelMap[(int)LevelIndices.Info] + "</b>",
			"WARN\n<b>" + m_PictoByLevelMap[(int)LevelIndices.Warn] + "</b>",
			"ERROR\n<b>" + m_PictoByLevelMap[(int)LevelIndices.Error] + "</b>",
			"FATAL\n<b>" + m_PictoByLevelMap[(int)LevelIndices.Fatal] + "</b>"
		};

        #endregion

		#region Instance Member Data

		private static bool m_ShowConsole = true;
		private static bool m_FocusNewLine = true;
		/// <summary>
		/// Set whenever a filtered event is added. OnGUI clears it after moving the scroll view to
		/// the bottom once.
		/// </summary>
		private static bool m_NewLine;
		/// <summary>
		/// One flag per level, in LevelIndices order, and all start enabled. FilterLog reads the
		/// flag for an event's level to decide whether that event is kept for display.
		/// </summary>
		private static readonly bool[] m_LogLevelFilter =
		{
			true,
			true,
			true,
			true,
			true
		};

		/// <summary>
		/// Starts at index 2 (green). Any value from the grid or the LogTextColor setter stays
		/// within 0 to 6.
		/// </summary>
		private static int m_CurrentLogTextColorIndex = 2;

		/// <summary>
		/// Guards InitGuiStyles, which must run inside OnGUI because it copies styles from
		/// GUI.skin.
		/// </summary>
		private bool m_GuiIsInitialized;
		private Vector2 m_ConsoleOptionsScrollPos = Vector2.one;
		private Vector2 m_ConsoleScrollPos = Vector2.one;
		/// <summary>
		/// Sized from Screen when the component is initialized, so it does not follow later
		/// resolution or orientation changes.
		/// </summary>
		private Rect m_OptionsWindowRect;

		/// <summary>
		/// Counts filtered events added since the last clear. OnGUI multiplies it by 5000 to get a
		/// scroll offset past the end of the content.
		/// </summary>
		private int m_ScrollPosition;
		private Vector2 m_ProfilerScrollPos = Vector2.one;
		private bool m_ShowCallStack;
		private LevelIndices m_ShowCallStackThreshold;
		private bool m_ShowClassAndMethodNames;
		private bool m_ShowFileNameAndLineNumber;
		private LevelIndices m_ShowLocInfoThreshold;
		private bool m_ShowOptionsWindow; // Options screen is enabled/disabled by Menu buttons on main console screen.
        /// <summary>
        /// 0 selects the Console tab and 1 selects the Profiler tab, matching the order of the
        /// SelectionGrid strings.
        /// </summary>
        private int m_Tab;

		/// <summary>
		/// Two 1x1 tinted textures that alternate as row backgrounds.
		/// </summary>
		private Texture2D[] m_LabelBackgrounds;
		/// <summary>
		/// Sized to 90% of the screen width and 85% of its height when the component is
		/// constructed.
		/// </summary>
		private Rect m_ClientAreaRect = new Rect(
			x: 0f,
			y: 0f,
			width: Screen.width * 0.9f,
			height: Screen.height * 0.85f
		);

		/// <summary>
		/// The filtered events from m_RawLogs. ReRenderLogs uses them to rebuild the text without
		/// re-checking the filters.
		/// </summary>
		private readonly Queue<ConsolePlusEvent> m_FilteredLogs =
			new Queue<ConsolePlusEvent>(LOG_CAPACITY);

		/// <summary>
		/// Rendered lines shown in the console. One event can add several lines.
		/// </summary>
		private readonly Queue<string> m_Logs =
			new Queue<string>(LOG_CAPACITY);

		/// <summary>
		/// Every received event up to LOG_CAPACITY, whatever the filter. ReFilterLogs rebuilds the
		/// other two queues from it.
		/// </summary>
		private readonly Queue<ConsolePlusEvent> m_RawLogs =
			new Queue<ConsolePlusEvent>(LOG_CAPACITY);

		private GUIStyle m_LogEntryLabelStyle;
		private GUIStyle m_OptionButtonStyle;
		private GUIStyle m_OptionButtonStyleBigText;
		private GUIStyle m_OptionsHeaderStyle;
		private GUIStyle m_OptionsWindowStyle;
		private GUIStyle m_ToolbarButtonStyle;

		#endregion

		#region Static Accessors

		public static bool ShowConsole
		{
			get { return m_ShowConsole; }
			set { m_ShowConsole = value; }
		}

		public static bool FocusLastEntry
		{
			get { return m_FocusNewLine; }
			set { m_FocusNewLine = value; }
		}

		/// <summary>
		/// The setter always stores the color in slot 0 (Custom) and selects that slot. The label
		/// style uses the new color when the styles are created, or the next time the options
		/// window is drawn.
		/// </summary>
		public static Color LogTextColor
		{
			set
			{
				m_CurrentLogTextColorIndex = 0;
				m_LogTextColors[m_CurrentLogTextColorIndex] = value;
			}
			get { return m_LogTextColors[m_CurrentLogTextColorIndex]; }
		}

		#endregion

		#region Accessors

		public bool ShowCallStack
		{
			get { return m_ShowCallStack; }
			set { m_ShowCallStack = value; }
		}

		public LevelIndices ShowCallStackThreshold
		{
			get { return m_ShowCallStackThreshold; }
			set { m_ShowCallStackThreshold = value; }
		}

		public bool ShowClassAndMethodNames
		{
			get { return m_ShowClassAndMethodNames; }
			set { m_ShowClassAndMethodNames = value; }
		}

		public bool ShowFileNameAndLineNumber
		{
			get { return m_ShowFileNameAndLineNumber; }
			set { m_ShowFileNameAndLineNumber = value; }
		}

		public LevelIndices ShowLocInfoThreshold
		{
			get { return m_ShowLocInfoThreshold; }
			set { m_ShowLocInfoThreshold = value; }
		}

		#endregion

		/// <summary>
		/// Activating creates a "_DebugScreen" GameObject with this component only when no instance
		/// exists; in the editor this also needs aEvenIfInEditor. Deactivating destroys the
		/// existing instance's GameObject at once. Activating when an instance already exists does
		/// nothing.
		/// </summary>
		public static void ActivateDebuggerDevice( bool aActivate, bool aEvenIfInEditor = false )
		{
			if ( !IsInstantiated )
			{
				if ( aActivate )
				{
					if ( aEvenIfInEditor || !Application.isEditor )
					{
						GameObject debugScreenGameObject = new GameObject( "_DebugScreen" );
						debugScreenGameObject.AddComponent<ConsolePlusScreen>();
					}
				}
			}

			if ( !aActivate )
			{
				if ( IsInstantiated )
				{
					DestroyImmediate( Instance.gameObject );
				}
			}
		}

		#region Event Subscription Stuff

		#region GUI Code

		private void InitGuiStyles()
		{
			if ( m_GuiIsInitialized )
			{
				return;
			}

			// Black and white pixels at alpha 0.05 give a faint zebra stripe behind log rows.
			m_LabelBackgrounds = new Texture2D[2];
			m_LabelBackgrounds[0] = new Texture2D( width: 1, height: 1 );
			m_LabelBackgrounds[1] = new Texture2D( width: 1, height: 1);

			m_LabelBackgrounds[0].SetPixel(0, 0, new Color(r: 0, g: 0, b: 0, a: 0.05f));
			m_LabelBackgrounds[0].Apply();

			m_LabelBackgrounds[1].SetPixel(0, 0, new Color(r: 1, g: 1, b: 1, a: 0.05f));
			m_LabelBackgrounds[1].Apply();
			
			m_ToolbarButtonStyle = new GUIStyle( GUI.skin.button )
            {
                fontSize = 16,
                fontStyle = FontStyle.Bold,
                wordWrap = false
            };

			// Rich text is enabled because the level icons and color tags are embedded in the
			// rendered lines.
			m_LogEntryLabelStyle = new GUIStyle( GUI.skin.label )
			{
				fontStyle = FontStyle.Bold,
				fontSize = 14,
				wordWrap = false,
				normal =
				{
					textColor = LogTextColor
				},
				padding = { top = 4, bottom = 4 },
				richText = true
			};

			m_OptionButtonStyle = new GUIStyle( GUI.skin.button )
			{
				fontSize = 16,
				richText = true,
				wordWrap = true
			};

			m_OptionButtonStyleBigText = new GUIStyle( m_OptionButtonStyle )
			{
				fontSize = 32
			};

			m_OptionsHeaderStyle = new GUIStyle( GUI.skin.label )
			{
				fontSize = 18
			};

			m_OptionsWindowStyle = new GUIStyle(GUI.skin.window)
            {
                fontStyle = FontStyle.Bold
            };

			m_GuiIsInitialized = true;
		}

		private static bool FilterLog(ConsolePlusEvent aLogEvt)
		{
			return m_LogLevelFilter[(int)aLogEvt.LevelIndex];
		}

		#endregion

		/// <summary>
		/// Each queue is trimmed before its enqueue, so a queue already at 1024 drops its oldest
		/// item and stays at 1024. Only events that pass FilterLog are rendered, flag a new line
		/// and move the scroll counter.
		/// </summary>
		public void OnNewLoggingEvent(object aSender, ConsolePlusEvent aLogEvt)
		{
			if (m_RawLogs.Count >= LOG_CAPACITY)
			{
				m_RawLogs.Dequeue();
			}

			m_RawLogs.Enqueue(aLogEvt);

			if (FilterLog(aLogEvt))
			{
				if (m_FilteredLogs.Count >= LOG_CAPACITY)
				{
					m_FilteredLogs.Dequeue();
				}

				m_FilteredLogs.Enqueue(aLogEvt);


				// One line is freed up front; RenderLogEntry may add several, so any excess is
				// trimmed once the entry has been added.
				if (m_Logs.Count >= LOG_CAPACITY)
				{
					m_Logs.Dequeue();
				}

				foreach (string eventMsg in RenderLogEntry(aLogEvt))
				{
					m_Logs.Enqueue(eventMsg);
				}

				// Example: m_Logs at 1024 drops to 1023, an entry that renders as 3 lines raises
				// it to 1026, and this loop drops 2 lines to return to 1024.
				while (m_Logs.Count > LOG_CAPACITY)
				{
					m_Logs.Dequeue();
				}

				m_NewLine = true;
				m_ScrollPosition++;
			}
		}

		/// <summary>
		/// Rebuilds both derived queues from m_RawLogs with the current level flags, keeping the
		/// arrival order.
		/// </summary>
		private void ReFilterLogs()
		{
			m_FilteredLogs.Clear();
			m_Logs.Clear();

			foreach (ConsolePlusEvent tuple in m_RawLogs)
			{
				if (FilterLog(tuple))
				{
					m_FilteredLogs.Enqueue(tuple);

					foreach (string eventMsg in RenderLogEntry(tuple))
					{
						m_Logs.Enqueue(eventMsg);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the filtered event set and only regenerates the text, which is enough when a
		/// display option changes.
		/// </summary>
		private void ReRenderLogs()
		{
			m_Logs.Clear();

			foreach (ConsolePlusEvent tuple in m_FilteredLogs)
			{
				foreach (string eventMsg in RenderLogEntry(tuple))
				{
					m_Logs.Enqueue(eventMsg);
				}
			}
		}

		/// <summary>
		/// Builds the entry in this order: icon, timestamp, thread, level, logger, optional
		/// location, message, optional call stack. Location info needs the level to reach
		/// m_ShowLocInfoThreshold. The call stack needs ShowCallStack, at least one of the two
		/// location flags, and the level to reach m_ShowCallStackThreshold.
		/// </summary>
		private List<string> RenderLogEntry(ConsolePlusEvent aLogEvt)
		{
			StringBuilder sb = new StringBuilder();
			RenderPicto(sb, aLogEvt);
			ConsolePlusRendering.RenderTimeStamp_ms(sb, aLogEvt);
			ConsolePlusRendering.RenderThreadName(sb, aLogEvt);
			ConsolePlusRendering.RenderLevel(sb, aLogEvt);
			ConsolePlusRendering.RenderLoggerName(sb, aLogEvt);

			if(aLogEvt.LevelIndex >= m_ShowLocInfoThreshold)
			{
				ConsolePlusRendering.RenderLocationInfo(
					sb,
					aLogEvt,
					m_ShowClassAndMethodNames,
					m_ShowFileNameAndLineNumber
				);
			}

			ConsolePlusRendering.RenderMessage(sb, aLogEvt);

			if(m_ShowCallStack)
			{
				if(m_ShowClassAndMethodNames || m_ShowFileNameAndLineNumber)
				{
					if( aLogEvt.LevelIndex >= m_ShowCallStackThreshold)
					{
						ConsolePlusRendering.RenderStackFrames(
 							sb,
							aLogEvt,
							m_ShowClassAndMethodNames,
							m_ShowFileNameAndLineNumber
						);
					}
				}
			}

			var entryAsLines = new List<string>();
			// Each string returned by LogMessageUtils.Crop becomes one label in the console.
			entryAsLines.AddRange(LogMessageUtils.Crop(sb.ToString()));
			return entryAsLines;
		}

		private static void RenderPicto(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
		{
			aOutput.Append(m_PictoByLevelMap[(int)aLogEvt.LevelIndex]).Append(" ");
		}

		/// <summary>
		/// Resetting m_ScrollPosition makes later auto-scroll offsets start again from zero.
		/// </summary>
		private void ClearLog()
		{
			m_Logs.Clear();
			m_FilteredLogs.Clear();
			m_RawLogs.Clear();
			m_ScrollPosition = 0;
		}

		/// <summary>
		/// Sizes the options window with a 5% margin on each side, then subscribes for new events.
		/// It replays Log4NetListener.GetHistory into m_RawLogs and runs ReFilterLogs so that
		/// earlier messages appear. DontDestroyOnLoad is reached only in play mode.
		/// </summary>
		protected override void Init()
		{
			m_OptionsWindowRect = new Rect(Screen.width*0.05f, Screen.height*0.05f,
				Screen.width*0.9f, Screen.height*0.9f);

			Log4NetListener.SubscribeToLoggingEvents(OnNewLoggingEvent);

			m_RawLogs.Clear();
			foreach (ConsolePlusEvent aLogEvt in Log4NetListener.GetHistory())
			{
				m_RawLogs.Enqueue(aLogEvt);
			}

			ReFilterLogs();

			if (!Application.isPlaying)
			{
				return;
			}

			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Unsubscribes first, so the listener stops calling OnNewLoggingEvent on this destroyed
		/// component, then empties the queues and drops the texture references.
		/// </summary>
		protected void OnDestroy()
		{
			Log4NetListener.UnsubscribeFromLoggingEvents(OnNewLoggingEvent);

			m_Logs.Clear();
			m_FilteredLogs.Clear();
			m_RawLogs.Clear();

			if (m_LabelBackgrounds != null)
			{
				for(int i=0; i < m_LabelBackgrounds.Length; ++i)
				{
					m_LabelBackgrounds[i] = null;
				}
			}
			m_LabelBackgrounds = null;

			base.OnDestroy();
		}

		#endregion Event Subscription Stuff

		#region GUI Code

		public void OnGUI()
		{
			// Runs on every OnGUI call but returns at once after the first.
			InitGuiStyles();

			using ( VerticalSection v = AllalorGUILayout.Vertical( ) )
			{
				using ( HorizontalSection h = AllalorGUILayout.Horizontal( ) )
				{
					using ( AllalorGUILayout.BackgroundColor( Color.blue ) )
					{
						string buttonLabel = m_ShowConsole ? "Hide" : "Show";

						if ( GUILayout.Button( text: buttonLabel, style: m_ToolbarButtonStyle,
							options :new[]
							{
								GUILayout.Width( TABS_BUTTON_WIDTH * Screen.dpi ),
								GUILayout.Height( TABS_BUTTON_HEIGHT * Screen.dpi )
							} ) )
						{
							m_ShowConsole = !m_ShowConsole;
						}
					}

					if ( m_ShowConsole )
					{
						GUILayout.Space(16f);

		                // The grid is two tab widths plus the 4-pixel margin. At 96 dpi each tab
		                // is 0.36458334 * 96 = 35 pixels wide, so the grid is 74 pixels wide and
		                // 25 pixels tall.
		                m_Tab =
		                    GUILayout.SelectionGrid(
                                m_Tab,
                                selStrings: new[]
                                {
                                    "Console",
                                    "Profiler"
                                },
                                xCount: 2,
                                style: m_ToolbarButtonStyle,
                                options: new[]
                                {
                                    GUILayout.Width(2 * (TABS_BUTTON_WIDTH * Screen.dpi) + BUTTON_MARGIN),
                                    GUILayout.Height(TABS_BUTTON_HEIGHT * Screen.dpi)
                                }
                            );

                        GUILayout.FlexibleSpace();

                        using (AllalorGUILayout.BackgroundColor(Color.blue))
                        {
                            if (GUILayout.Button(text: "Options", style: m_ToolbarButtonStyle, options: new[]
                            {
                                GUILayout.Width(TABS_BUTTON_WIDTH * Screen.dpi),
                                GUILayout.Height(TABS_BUTTON_HEIGHT * Screen.dpi)
                            }))
                            {
                                m_ShowOptionsWindow = !m_ShowOptionsWindow;
                            }
                        }
                        using (AllalorGUILayout.BackgroundColor(Color.red))
                        {
                            if (GUILayout.Button(text: "X", style: m_ToolbarButtonStyle, options: new[]
                            {
                                GUILayout.Width(TABS_BUTTON_HEIGHT * Screen.dpi),
                                GUILayout.Height(TABS_BUTTON_HEIGHT * Screen.dpi)
                            }))
                            {
                                // Returning right away stops any further drawing with a component
                                // whose GameObject has just been destroyed.
                                DestroyImmediate(gameObject);
                                return;
                            }
                        }
                    }
				}

                if (m_ShowConsole)
                {
                    GUIStyle scrollviewStyle = GUI.skin.box;
                    switch (m_Tab)
                    {
                        case 0:
                            // Auto-scroll happens only when focus is enabled and a new line has
                            // arrived. Clearing m_NewLine afterwards lets the user scroll up until
                            // the next event.
                            if (m_FocusNewLine &&
                                m_NewLine)
                            {
                                // don't worry about how longest lines wrap. this keeps us on the bottom of the list most of the time.
                                m_ConsoleScrollPos = new Vector2(x: 0f, y: m_ScrollPosition * 5000);
                                m_NewLine = false;
                            }

                            using (ScrollViewSection scrollview = AllalorGUILayout.ScrollView(scrollPosition: ref m_ConsoleScrollPos, style: scrollviewStyle,
                                options : new[]
                                {
                                    GUILayout.Width(m_ClientAreaRect.width),
                                    GUILayout.Height(m_ClientAreaRect.height)
                                }
                            ))
                            {
                                int i = -1;
							    foreach(var log in m_Logs)
							    {
							        // Row i uses texture i % 2, so even rows get the dark tint and
							        // odd rows the light one.
							        m_LogEntryLabelStyle.normal.background = m_LabelBackgrounds[(++i)%(2)];
								    GUILayout.Label(log, m_LogEntryLabelStyle);
							    }
                            }

                            break;
                        case 1:
                            // The Profiler tab draws only an empty scroll view of the same size as
                            // the console.
                            using (ScrollViewSection scrollview = AllalorGUILayout.ScrollView(scrollPosition: ref m_ProfilerScrollPos, style: scrollviewStyle,
                                options: new[]
                                {
                                    GUILayout.Width(m_ClientAreaRect.width),
                                    GUILayout.Height(m_ClientAreaRect.height)
                                }
                            ))
                            {
                            }

                            break;
                        default: break; // nothing.
                    }
                }
			}

			// The options window is drawn only for the Console tab. Storing the returned rect
			// keeps the position the user dragged it to.
			if (m_ShowOptionsWindow)
			{
				switch (m_Tab)
	            {
		            case 0:
			            m_OptionsWindowRect = GUI.ModalWindow(0, m_OptionsWindowRect, DoConsoleOptionsWindow, "Console Options", m_OptionsWindowStyle);
			            break;
		            case 1:
			            break;
	            }
			}
		}

		/// <summary>
		/// The top 20 pixels of the window act as its drag handle.
		/// </summary>
		private void DoConsoleOptionsWindow(int aWindowId)
		{
			GUI.DragWindow(new Rect(0f, 0f, m_OptionsWindowRect.width, 20f));

			using ( HorizontalSection h = AllalorGUILayout.Horizontal( ) )
			{
				using ( AllalorGUILayout.BackgroundColor( Color.blue ) )
				{
					m_FocusNewLine = GUILayout.Toggle(value: m_FocusNewLine, text: "Focus on Last Entry", 
						style: m_ToolbarButtonStyle,
						options: new[]
						{
							GUILayout.Height(TABS_BUTTON_HEIGHT * Screen.dpi)
						});

					if (GUILayout.Button(text: "Clear Console", 
						style: m_ToolbarButtonStyle,
						options: new[]
						{
							GUILayout.Height(TABS_BUTTON_HEIGHT * Screen.dpi)
						})
					) 
					{
						ClearLog();
					}
				}
				GUILayout.FlexibleSpace();

				using (AllalorGUILayout.BackgroundColor(Color.red))
				{
					if (GUILayout.Button(text: "X", style: m_ToolbarButtonStyle,
						options: new[]
						{
							GUILayout.Width(TABS_BUTTON_HEIGHT * Screen.dpi),
							GUILayout.Height(TABS_BUTTON_HEIGHT * Screen.dpi)
						}))
					{
						m_ShowOptionsWindow = false;
					}
				}
			}

			using (VerticalSection v = AllalorGUILayout.Vertical())
			{
				using (ScrollViewSection scrollview = AllalorGUILayout.ScrollView(scrollPosition: ref m_ConsoleOptionsScrollPos))
				{
					using(VerticalSection optionsLayout = AllalorGUILayout.Vertical())
					{
						GUILayout.Label(text: "Display Options", style: m_OptionsHeaderStyle);

						using(HorizontalSection h = AllalorGUILayout.Horizontal())
						{
							// Toggle returns the state after the click, so a mismatch with the
							// field means the user clicked it. The field is then flipped and the
							// text re-rendered, because RenderLogEntry reads this flag.
							if (m_ShowClassAndMethodNames != GUILayout.Toggle(value: m_ShowClassAndMethodNames,
									text: "Show Class & Method",
									style: m_OptionButtonStyle,
									options: new[]
									{
										GUILayout.Width(BUTTON_WIDTH),
										GUILayout.Height(BUTTON_WIDTH)
									})
							) 
							{
								m_ShowClassAndMethodNames = !m_ShowClassAndMethodNames;
								ReRenderLogs();
							}

							if (m_ShowFileNameAndLineNumber !=
								GUILayout.Toggle(value: m_ShowFileNameAndLineNumber,
									text: "Show File & Line",
									style: m_OptionButtonStyle,
									options: new[]
									{
										GUILayout.Width(BUTTON_WIDTH),
										GUILayout.Height(BUTTON_WIDTH)
									})
							)
							{
								m_ShowFileNameAndLineNumber = !m_ShowFileNameAndLineNumber;
								ReRenderLogs();
							}

							if (m_ShowCallStack !=
								GUILayout.Toggle(value: m_ShowCallStack, text: "Show Call Stack",
									style: m_OptionButtonStyle,
									options: new[]
									{
										GUILayout.Width(BUTTON_WIDTH),
										GUILayout.Height(BUTTON_WIDTH)
									})
							)
							{
								m_ShowCallStack = !m_ShowCallStack;
								ReRenderLogs();
							}

							if (GUILayout.Button(text: "A+",
									style: m_OptionButtonStyleBigText,
									options: new[]
									{
										GUILayout.Width(BUTTON_WIDTH),
										GUILayout.Height(BUTTON_WIDTH)
									})
							)
							{
								// m_LogEntryLabelStyle is shared by every log label, so a size
								// change applies to all rows on the next frame.
								m_LogEntryLabelStyle.fontSize += 1;
							}

							if (GUILayout.Button(text: "A-",
								style: m_OptionButtonStyleBigText, 
								options: new[]
								{
									GUILayout.Width(BUTTON_WIDTH),
									GUILayout.Height(BUTTON_WIDTH)
								}))
							{
								m_LogEntryLabelStyle.fontSize -= 1;
							}

							// Word wrap only changes the label style, so no re-render is needed.
							m_LogEntryLabelStyle.wordWrap = GUILayout.Toggle(value: m_LogEntryLabelStyle.wordWrap,
								text: "Word Wrap",
								style: m_OptionButtonStyle,
								options: new[]
								{
									GUILayout.Width(BUTTON_WIDTH),
									GUILayout.Height(BUTTON_WIDTH)
								});
						}

						GUILayout.Label(text: "Text Color", style: m_OptionsHeaderStyle);

						using(HorizontalSection h = AllalorGUILayout.Horizontal())
						{
							// The selected index feeds m_LogTextColors, which the line after this
							// block copies into the label style.
							m_CurrentLogTextColorIndex = GUILayout.SelectionGrid(selected: m_CurrentLogTextColorIndex,
								selStrings: m_ColorStrings, xCount: 7, style: m_OptionButtonStyle,
								options: new[]
								{
									GUILayout.Width(BUTTON_WIDTH * NB_COLORS_F + BUTTON_MARGIN_F * (NB_COLORS_F - 1f)),
									GUILayout.Height(BUTTON_WIDTH)
								});

							// Apply text color to log text
							m_LogEntryLabelStyle.normal.textColor = m_LogTextColors[m_CurrentLogTextColorIndex];
						}

						GUILayout.Label(text: "Log Level Filters", style: m_OptionsHeaderStyle);

						using(HorizontalSection h = AllalorGUILayout.Horizontal())
						{
							// All toggle changes are collected first so that ReFilterLogs runs at
							// most once per frame.
							bool changed = false;
							GUIStyle buttonStyle = GUI.skin.button;
							buttonStyle.richText = true;

							for (int i = 0; i < m_LevelLabels.Length; ++i)
							{
								if (m_LogLevelFilter[i] !=
									GUILayout.Toggle(value: m_LogLevelFilter[i],
										text: m_LevelLabels[i],
										style: m_OptionButtonStyle,
										options : new[]
										{
											GUILayout.Width(BUTTON_WIDTH),
											GUILayout.Height(BUTTON_WIDTH)
										})
								)
								{
									// Updates the shared static flag that FilterLog reads, both
									// for the rebuild and for later events.
									m_LogLevelFilter[i] = !m_LogLevelFilter[i];
									changed = true;
								}
							}

							if (changed)
							{
								ReFilterLogs();
							}
						}
					}
				}
			}
		}

		#endregion
	}
}
