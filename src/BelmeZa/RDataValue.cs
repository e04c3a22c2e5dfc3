/*
 * Holds a serializable resource reference made of a path, a name, a type name and a value kind.
 * Every constructor chains into the four-argument one, which passes the type name through
 * CompleteDeclartionType. Equality and hashing use only name, path and type. Binary reads take the
 * fields in the same order as binary writes.
 */
namespace BelmeZa
{
	using UnityEngine;

	using System;
	using System.IO;
	
	using OptimizedSerialization;

	using BelmeZa.CommonInterface.RData;

	[Serializable]
	public class RDataValue : IOptzSerializable
	{
		public string 				name;
		public string 				path;
		public string				type;
		public RDataValueType 		dataType;

		/// <summary>
		/// When no type is given, the type defaults to GameObject's assembly-qualified name and the
		/// kind to OnlyValue.
		/// </summary>
		public RDataValue() : this( string.Empty, string.Empty, typeof( GameObject ).AssemblyQualifiedName, RDataValueType.OnlyValue ){}
		public RDataValue( string aPath, string aName ) : this( aPath, aName, typeof( GameObject ).AssemblyQualifiedName, RDataValueType.OnlyValue ){}
		public RDataValue( string aPath, string aName, Type aType ) : this( aPath, aName, aType.AssemblyQualifiedName, RDataValueType.OnlyValue ){}
		public RDataValue( RData aData ) : this( aData.path, aData.name, aData.type ){}

		public RDataValue( string aPath, string aName, string aTypeName, RDataValueType aDataType ) 
		{
			path 		= aPath;
			name 		= aName;
			type = CompleteDeclartionType(aTypeName);
			dataType 	= aDataType;
		}

		/// <summary>
		/// ReadBinary reads dataType only when it is given version 1, so a value read with any
		/// other version keeps its constructed dataType.
		/// </summary>
		public int CurVersion 
		{
			get
			{
				return 1;
			}
		}

		public static bool operator == ( RDataValue a, RDataValue b ) 
		{	
			// The object casts compare references, which keeps the check from calling this
			// operator again.
			if ( ( object )a != null && ( object )b != null )
			{
				return ( a.name == b.name && a.path == b.path && a.type == b.type );
			}
			// If either side is null, the two are equal only when both are null.
			return ( object )a == ( object )b;
		}
		
		public static bool operator != ( RDataValue a, RDataValue b) 
		{
			if ( ( object )a != null && ( object )b != null )
			{
				return ( a.name != b.name || a.path != b.path || a.type != b.type );
			}
			return !( ( object )a == ( object )b );
		}

		public override bool Equals ( object aObject ) 
		{
			return aObject is RDataValue && this == ( RDataValue )aObject;
		}

		public static bool IsNullOrEmpty( RDataValue aRDataValue )
		{
			// The comparison with null uses the overloaded operator, so this is true for a null
			// value or an empty name.
			return ( aRDataValue == null || string.IsNullOrEmpty( aRDataValue.name ) );
		}

		public override int GetHashCode()
		{
			// Hashes the same three fields that == compares, so values that are equal get the same
			// hash.
			return ( name + path + type ).GetHashCode();
		}

		public override string ToString ()
		{
			return string.Format("[RData: path={0}, name={1}, type={2}]", path, name, type );
		}
		
		public IOptzSerializable ReadBinary(BinaryReader aInput, int aVersion)
		{
			OptzSerializer<string>.Read(aInput, out path);
			OptzSerializer<string>.Read(aInput, out name);
			OptzSerializer<string>.Read(aInput, out type);
			if (aVersion == 1)
			{
				ushort val;
				OptzSerializer<ushort>.Read(aInput, out val);
				dataType = (RDataValueType)val;
			}
			return this;
		}
		
		public void WriteBinary(BinaryWriter aOutput)
		{
			OptzSerializer<string>.Write(aOutput, path);
			OptzSerializer<string>.Write(aOutput, name);
			OptzSerializer<string>.Write(aOutput, type);
			// The write order must match ReadBinary: path, name, type, then dataType as a ushort.
			OptzSerializer<ushort>.Write(aOutput, (ushort)dataType);
		}
		
		private string CompleteDeclartionType( string aTypeValue )
		{
			string vTypeName = aTypeValue;

			// On the iPhone player, "A, Lib, Culture=, X" becomes "A, Lib, Culture=neutral, X";
			// other platforms keep the text unchanged.
			if ( Application.platform == RuntimePlatform.IPhonePlayer && vTypeName.Contains( "Culture=," ) ) 
			{
				vTypeName = vTypeName.Replace( "Culture=,", "Culture=neutral," );
			}
			
			return vTypeName;
		}

		internal string GetCompactTypeName( string aTypeValue = null )
		{
			aTypeValue = aTypeValue ?? type;
			if ( string.IsNullOrEmpty( aTypeValue ) )
			{
				return aTypeValue;
			}
			// "A.B, Lib" returns "A.B"; a name without a comma, or a null or empty one, is
			// returned unchanged.
			int vCommaCharIndex = aTypeValue.IndexOf( "," );
			if ( vCommaCharIndex != -1 )
			{
				return aTypeValue.Substring( 0, vCommaCharIndex );
			}
			return aTypeValue;
		}
	}
}
