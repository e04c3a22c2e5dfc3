/*
 * Publishes log4net events to Log4NetListener as ConsolePlusEvent objects, copying the fields that
 * subscribers need out of each LoggingEvent. The constructor hooks the repository's logger-created
 * event and Log4NetListener.OnGetLoggerNames, so listeners learn about new loggers and can ask for
 * every current logger name. The finalizer removes both hooks. The m_MFixFlags mask, read through
 * the Fix* properties, decides which costly fields Append fetches. Append also renders the
 * configured layout and turns each stack frame into a StackFrameItem with a formatted method
 * signature.
 */
using BelmeZa;

namespace BelmeZa
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    
    using UnityEngine;

    using log4net;
    using log4net.Appender;
    using log4net.Core;
    using log4net.Repository;
    using log4net.Repository.Hierarchy;
    
    using BelmeZa.Extension.Dotnet;
    

    using InternalLog = System.Diagnostics.Debug;

    public class ConsolePlusAppender : AppenderSkeleton
    {
        /// <summary>
        /// Placeholder stored in UserName and Identity when FixUserName or FixIdentity is off, so
        /// those lookups are skipped.
        /// </summary>
        private const string NA = "?";

        public ConsolePlusAppender()
        {
            // Default mask: LocationInfo, UserName and Identity start cleared, and those three are
            // the only flags with public setters; the rest change only through the protected Fix
            // property.
            this.m_MFixFlags = FixFlags.Message | FixFlags.ThreadName | FixFlags.Domain | FixFlags.Exception | FixFlags.Properties;

            // The repository is the one tied to this appender's assembly; only a Hierarchy
            // repository offers LoggerCreatedEvent, so with any other kind that hook is skipped
            // without error.
            ILoggerRepository tRepo = LogManager.GetRepository(typeof(ConsolePlusAppender).GetAssemblyExt());
            Hierarchy tHierarchyRepo = tRepo as Hierarchy;

            if (tHierarchyRepo != null)
            {
                tHierarchyRepo.LoggerCreatedEvent += ConsolePlusAppender_LoggerCreatedEvent;
            }
            // if [tHierarchyRepo != null]

            Log4NetListener.OnGetLoggerNames += GetCurrentLoggerNames;
        }
        // ConsolePlusAppender()

        private FixFlags m_MFixFlags;

        /// <summary>
        /// Undoes the constructor's two subscriptions, resolving the repository the same way so the
        /// same Hierarchy is unhooked.
        /// </summary>
        ~ConsolePlusAppender()
        {
    		Log4NetListener.OnGetLoggerNames -= GetCurrentLoggerNames;
    
            ILoggerRepository tRepo = LogManager.GetRepository(typeof(ConsolePlusAppender).GetAssemblyExt());
            Hierarchy tHierarchyRepo = tRepo as Hierarchy;

            if (tHierarchyRepo != null)
            {
                tHierarchyRepo.LoggerCreatedEvent -= ConsolePlusAppender_LoggerCreatedEvent;
            }
            // if [tHierarchyRepo != null]
        } // ~ConsolePlusAppender()

        /// <summary>
        /// Relays the name of each logger the hierarchy creates, with this appender as sender.
        /// </summary>
        private void ConsolePlusAppender_LoggerCreatedEvent(object aSender, LoggerCreationEventArgs aEvt)
        {
            Log4NetListener.PublishLoggerCreationEvent(this, aEvt.Logger.Name);
        }
        // ConsolePlusAppender_LoggerCreatedEvent(object, LoggerCreationEventArgs)

        protected virtual FixFlags Fix
        {
            get
            {
                return this.m_MFixFlags;
            }
            set
            {
                this.m_MFixFlags = value;
            }
        }
        // Fix

        public bool FixMessage
        {
            get
            {
                return (m_MFixFlags & FixFlags.Message) != FixFlags.None;
            }
        }
        // FixMessage

        public bool FixThreadName
        {
            get
            {
                return (m_MFixFlags & FixFlags.ThreadName) > 0;
            }
        }
        // FixThreadName

        public bool FixLocationInfo
        {
            get
            {
                return (m_MFixFlags & FixFlags.LocationInfo) > 0;
            }

            set
            {
                // Sets or clears only the LocationInfo bit; e.g. with the default mask, true adds
                // LocationInfo and leaves Message, ThreadName, Domain, Exception and Properties
                // set.
                m_MFixFlags = value ? m_MFixFlags | FixFlags.LocationInfo : m_MFixFlags & ~FixFlags.LocationInfo;
            }
        }
        // FixLocationInfo

        public bool FixUserName
        {
            get
            {
                return (m_MFixFlags & FixFlags.UserName) > 0;
            }

            set
            {
                m_MFixFlags = value ? m_MFixFlags | FixFlags.UserName : m_MFixFlags & ~FixFlags.UserName;
            }
        }
        // FixUserName

        public bool FixDomain
        {
            get
            {
                return (m_MFixFlags & FixFlags.Domain) > 0;
            }
        }
        // FixDomain

        public bool FixIdentity
        {
            get
            {
                return (m_MFixFlags & FixFlags.Identity) > 0;
            }

            set
            {
                m_MFixFlags = value ? m_MFixFlags | FixFlags.Identity : m_MFixFlags & ~FixFlags.Identity;
            }
		} // FixIdentity

        /// <summary>
        /// FixThreadName, FixDomain, FixException and FixProperties are read-only, and Append
        /// copies thread name, domain and exception without consulting them.
        /// </summary>
        public bool FixException
        {
            get
            {
                return (m_MFixFlags & FixFlags.Exception) > 0;
            }
        }

        public bool FixProperties
        {
            get
            {
                return (m_MFixFlags & FixFlags.Properties) > 0;
            } 
        }
        // FixProperties

        protected override bool RequiresLayout
        {
            get
            {
                // Returning true makes AppenderSkeleton expect a layout; Append needs it for
                // LaidOutMessage through RenderLoggingEvent.
                return true;
            }
        }
        // RequiresLayout

        protected override void Append(LoggingEvent loggingEvent)
        {
            // A null event is dropped silently rather than published.
            if (loggingEvent == null)
            {
                return;
            } // if [loggingEvent == null]

            // TimeStamp_ms is the time since LoggingEvent.StartTime in whole milliseconds,
            // truncated by the long cast, so an event 1.2345 s after start gives 1234.
            // UnityContext is filled only in the editor and only when the message object is a
            // LogMessageWithContext, as built by the context overloads of DefaultLogWrapper;
            // otherwise it is null.
            var tCpEvt = new ConsolePlusEvent()
            {
                LoggerName = loggingEvent.LoggerName,
                RenderedMessage = loggingEvent.RenderedMessage,
                ThreadName = loggingEvent.ThreadName,
                TimeStamp = loggingEvent.TimeStamp,
                TimeStamp_ms = (long)(loggingEvent.TimeStamp - LoggingEvent.StartTime).TotalMilliseconds,
                
                // [
                // Some expensive data are extracted here
                // since we could pass this event object to another domain.
                ExceptionObject = loggingEvent.ExceptionObject,
                UserName = FixUserName ? loggingEvent.UserName : NA,
                Domain = loggingEvent.Domain,
                Identity = FixIdentity ? loggingEvent.Identity : NA,
                LaidOutMessage = this.RenderLoggingEvent(loggingEvent),
                UnityContext = Application.isEditor && loggingEvent.MessageObject is LogMessageWithContext ? ((LogMessageWithContext)loggingEvent.MessageObject).Context : null,
                LevelIndex = loggingEvent.Level.ToLevelIndex(),
                // ]
            };

            if (FixLocationInfo)
            {
                // The copy's frame array is sized to the source count, or zero when StackFrames is
                // null, so the loop below can fill it by index.
                tCpEvt.LocationInformation = new LocationInfo(loggingEvent.LocationInformation.StackFrames != null ? loggingEvent.LocationInformation.StackFrames.Length : 0)
                {
                    ClassName = loggingEvent.LocationInformation.ClassName,
                    MethodName = loggingEvent.LocationInformation.MethodName,
                    FileName = loggingEvent.LocationInformation.FileName,
                    LineNumber = loggingEvent.LocationInformation.LineNumber
                };

                if (loggingEvent.LocationInformation.StackFrames != null)
                {
                    int tI = 0;
                    // Each frame's method name becomes Name(p1, p2): the Parameters strings joined
                    // with a comma and a space, or Name() when there are none.
                    foreach (log4net.Core.StackFrameItem tFrame in loggingEvent.LocationInformation.StackFrames)
                    {
                        var tFrame2 = new StackFrameItem()
                        {
                            ClassName = tFrame.ClassName,
                            MethodName = string.Format("{0}({1})", tFrame.Method.Name, string.Join(", ", tFrame.Method.Parameters)),
                            FileName = tFrame.FileName,
                            LineNumber = tFrame.LineNumber
                        };

                        // tI advances with the foreach, which walks the array in order, so each
                        // copy lands at the same index as its source frame.
                        tCpEvt.LocationInformation.StackFrames[tI] = tFrame2;
                        
                        ++tI;
                    } // foreach [StackFrameItem tFrame in loggingEvent.LocationInformation.StackFrames]
                } // if [loggingEvent.LocationInformation.StackFrames != null]
            } // if [this.FixLocationInfo]
            else
            {
                // An empty LocationInfo is set when location is off, so LocationInformation is
                // non-null on every published event.
                tCpEvt.LocationInformation = new LocationInfo();
            } // if [this.FixLocationInfo] else
            
            // Hands the finished event to Log4NetListener with this appender as sender.
            Log4NetListener.PublishLoggingEvent(this, tCpEvt);
        } // Append(LoggingEvent)
                
        /// <summary>
        /// Handler for OnGetLoggerNames: lists the loggers of this assembly's repository and
        /// unwraps each ILog through ILoggerWrapper to read its name; with no loggers the list is
        /// empty, and the sender argument is ignored.
        /// </summary>
        public IList<string> GetCurrentLoggerNames(object aSender)
        {
            var tLoggerArr = LogManager.GetCurrentLoggers(typeof(ConsolePlusAppender).GetAssemblyExt());

            var tList = new List<string>(tLoggerArr.Length);
            foreach (var tLogger in tLoggerArr)
            {
                var tILogger = ((ILoggerWrapper)tLogger).Logger;
                tList.Add(tILogger.Name);
            }
            // foreach [var tLogger in tLoggerArr]

            return tList;
        } // GetCurrentLoggerNames(object)
    } // class ConsolePlusAppender
} // namespace BelmeZa
