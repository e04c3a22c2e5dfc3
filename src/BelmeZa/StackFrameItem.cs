/*
 * Holds one stack frame's class, method, file and line as serializable strings.
 */
using System;

namespace BelmeZa
{
	[Serializable]
	public class StackFrameItem
	{
		/// <summary>
		/// Placeholder that every field starts with until a setter fills it in.
		/// </summary>
		private const string NA = "?";

		// fields
		private string mClassName;
		private string mMethodName;
		private string mFileName;
		/// <summary>
		/// A string, so it can hold the placeholder instead of a number.
		/// </summary>
		private string mLineNumber;
		
		//constructors
		public StackFrameItem()
		{
			mClassName = NA;
			mMethodName = NA; 
			mFileName = NA; 
			mLineNumber = NA;
		}
		
		// properties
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
	}
}
