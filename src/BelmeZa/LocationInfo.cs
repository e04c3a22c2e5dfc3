/*
 * Holds a logging event's source location as strings, with each field set to "?" until assigned,
 * plus an array of stack frames.
 */
using System;

namespace BelmeZa
{
	/// <summary>
	///     POCO class containing source location info for a logging event.
	/// </summary>
	[Serializable]
	public class LocationInfo
	{
		private const string NA = "?";
		private string mClassName;
		private string mFileName;
		private string mLineNumber;
		private string mMethodName;
		/// <summary>
		/// StackFrames has only a getter, so callers fill this array in place.
		/// </summary>
		private StackFrameItem[] mStackFrames;

		public LocationInfo()
		{
			mClassName = NA;
			mMethodName = NA;
			mFileName = NA;
			mLineNumber = NA;
			mStackFrames = new StackFrameItem[0];
		}

		/// <summary>
		/// Allocates aCallStackSize frame slots, left null until filled. The parameterless
		/// constructor gives an empty array instead.
		/// </summary>
		public LocationInfo(int aCallStackSize)
		{
			mClassName = NA;
			mMethodName = NA;
			mFileName = NA;
			mLineNumber = NA;
			mStackFrames = new StackFrameItem[aCallStackSize];
		}

		public string ClassName
		{
			get { return mClassName; }
			set { mClassName = value; }
		}

		public string MethodName
		{
			get { return mMethodName; }
			set { mMethodName = value; }
		}

		public string FileName
		{
			get { return mFileName; }
			set { mFileName = value; }
		}

		public string LineNumber
		{
			get { return mLineNumber; }
			set { mLineNumber = value; }
		}

		public StackFrameItem[] StackFrames
		{
			get { return mStackFrames; }
		}
	}
}
