/*
 * A string-keyed dictionary of property values that also carries an optional type name. An empty
 * name means untyped, and the TypeName setter keeps the typed flag in step with it.
 */
using System.Collections.Generic;

namespace Snowstorm.Serialization.Amf.Amf3
{
	public class ASObject : Dictionary<string, object>
	{
		private bool mIsTypedObject;
		private string mTypeName;

		public ASObject()
			: base()
		{
			mTypeName = "";
			mIsTypedObject = false;
		}

		public ASObject(string typeName)
			: base()
		{
			mTypeName = typeName;
			mIsTypedObject = true;
		}

		public override string ToString()
		{
			// Returns the text after the last dot, so "a.b.Foo" gives "Foo". With no dot,
			// LastIndexOf returns -1 and the whole name is returned; an untyped object gives an
			// empty string.
			return this.mTypeName.Substring(this.mTypeName.LastIndexOf('.') + 1);
		}

		public bool IsTypedObject
		{
			get
			{
				return mIsTypedObject;
			}
		}

		public string TypeName
		{
			get { return mTypeName; }
			set
			{
				mTypeName = value;
				mIsTypedObject = mTypeName != "";
			}
		}
	}
}
