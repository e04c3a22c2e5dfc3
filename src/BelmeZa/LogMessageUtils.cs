/*
 * Splits or truncates long log text into pieces of at most 12,288 characters for Unity log
 * handlers.
 */
using UnityEngine;
namespace BelmeZa
{
	using System.Collections.Generic;
	
	public class LogMessageUtils
	{
		public const ushort mMaxLengthMessage = 0x3000;  // 12K
		
		public LogMessageUtils ()
		{
		}
		
		public static List<string> Crop (string aStr )
		{
			int count = aStr.Length / mMaxLengthMessage;
			var result = new List<string> (count);

			// Strings of up to 12,288 characters pass through whole. Longer ones become chunks:
			// 30,000 characters give pieces starting at 0, 12,288 and 24,576, and the last runs to
			// index 29,999, each tagged with its start and end index.
			if( count <= 1 &&  aStr.Length <= mMaxLengthMessage)
			{
				result.Add(aStr);
			} 
			else 
			{
				for(int i = 0; i < aStr.Length; i += mMaxLengthMessage )
				{
					int last = Mathf.Min(i + mMaxLengthMessage - 1, aStr.Length-1);
					result.Add( string.Format("{0}\nThis message was too long and was cropped from {1:N0} to {2:N0} characters.", aStr.Substring(i, last-i+1), i, last) );
				}
			}

			return result;
		}

		/// <summary>
		/// Returns an empty string for null or empty input, otherwise the first aMaxLength
		/// characters; a negative limit is clamped to zero.
		/// </summary>
		public static string CropString(string aStr, int aMaxLength = mMaxLengthMessage) => string.IsNullOrEmpty(aStr)
			? string.Empty
			: aStr.Substring(0,Mathf.Max(0, Mathf.Min(aMaxLength, aStr.Length)));

		public static void CropAndLog(string aStr, ILogHandler aLogHandler, LogType aLogType, UnityEngine.Object aParam = null)
		{
			if(aStr.Length > mMaxLengthMessage)
			{
				foreach( var msg in Crop(aStr)) aLogHandler.LogFormat(aLogType, aParam, "{0}", msg);
			} 
			else aLogHandler.LogFormat(aLogType, aParam, "{0}", aStr);
		}
	}
}
