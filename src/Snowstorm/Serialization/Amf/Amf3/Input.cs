/*
 * Reads AMF3 data from an AMFBinaryReader into CLR values: variable-length integers, strings,
 * dates, arrays, byte arrays, vectors, dictionaries and typed objects. Strings and class traits
 * have their own tables in refStorage. Other complex values are registered with storeReference in
 * the order they are met, so a later index returns the same instance. Nested values are read by
 * calling deserializer.deserialize with this input, and amf3_mode counts that nesting. Objects are
 * created by class name and filled by reflection, with a PendingObject standing in while cyclic
 * references are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Reflection;
using allalor.common.log;
using allalor.common.typeregistry;
using Snowstorm.Serialization.Amf.Base;
using Snowstorm.Serialization.Amf.Exceptions;
using Snowstorm.Serialization.Amf.Utils;

namespace Snowstorm.Serialization.Amf.Amf3
{
	public class Input : BaseInput, IInput
	{
		protected AMFBinaryReader buf;
		/// <summary>
		/// Holds the last marker byte read by readDataType, kept raw; readBoolean takes its value
		/// from it.
		/// </summary>
		protected byte currentDataType;

		/// <summary>
		/// A nesting counter, not a flag. enforceAMF3 raises it, it goes up around each array,
		/// object and dictionary body and down when that body ends; while it is 0, readDataType
		/// uses its first translation table.
		/// </summary>
		private int amf3_mode;
        public RefStorage refStorage;

		/// <summary>
		/// Holds the tables for strings and class traits, filled in the order inline entries are
		/// read, so that an index from the stream finds the same entry.
		/// </summary>
		public class RefStorage
		{
			public List<ClassReference> classReferences = new List<ClassReference>();

			public List<string> stringReferences = new List<string>();
		}

		public Input(AMFBinaryReader buf)
		{
			this.buf = buf;
			this.amf3_mode = 0;

            refStorage = new RefStorage();
		}

		public void enforceAMF3()
		{
			// Each call adds one level, and nothing here takes it back.
			this.amf3_mode++;
		}

		public AMFBinaryReader getBuffer()
		{
			return buf;
		}

		/// <summary>
		/// Translates currentDataType, as stored by the parameterless overload, into a type code; a
		/// marker not listed gives AMF3.TYPE_UNDEFINED.
		/// </summary>
		public byte readDataType(byte dataType)
		{
			byte type;
			if (this.currentDataType == AMF.TYPE_NULL ||
				this.currentDataType == AMF.TYPE_UNDEFINED)
			{
				type = AMF3.TYPE_NULL;
			}
			else if (this.currentDataType == AMF.TYPE_NUMBER)
			{
				type = AMF3.TYPE_BOOLEAN_TRUE;
			}
			else if (this.currentDataType == AMF.TYPE_BOOLEAN)
			{
				type = AMF3.TYPE_BOOLEAN_FALSE;
			}
			else if (this.currentDataType == AMF.TYPE_STRING ||
					 this.currentDataType == AMF.TYPE_LONG_STRING)
			{
				type = AMF3.TYPE_INTEGER;
			}
			else if (this.currentDataType == AMF.TYPE_CLASS_OBJECT ||
					 this.currentDataType == AMF.TYPE_OBJECT)
			{
				type = AMF3.TYPE_ARRAY;
			}
			else if (this.currentDataType == AMF.TYPE_MIXED_ARRAY)
			{
				type = AMF3.TYPE_XML_DOCUMENT;
			}
			else if (this.currentDataType == AMF.TYPE_ARRAY)
			{
				type = AMF3.TYPE_STRING;
			}
			else if (this.currentDataType == AMF.TYPE_DATE)
			{
				type = AMF3.TYPE_NUMBER;
			}
			else if (this.currentDataType == AMF.TYPE_XML)
			{
				type = AMF3.TYPE_DATE;
			}
			else if (this.currentDataType == AMF.TYPE_REFERENCE)
			{
				type = AMF3.TYPE_DICTIONARY;
			}
			else if (this.currentDataType == AMF.TYPE_UNSUPPORTED ||
					 this.currentDataType == AMF.TYPE_MOVIECLIP ||
					 this.currentDataType == AMF.TYPE_RECORDSET)
			{
				type = (byte)(this.currentDataType + 0x30);
			}
			else if (this.currentDataType == AMF.TYPE_END_OF_OBJECT)
			{
				type = AMF3.TYPE_UNDEFINED;
			}
			else
			{
				type = AMF3.TYPE_UNDEFINED;
			}
			return type;
		}

		public byte readDataType()
		{
			// this reads the first byte to define the type
			// depending on that this byte is normalized
			// following the AMF3 standard.
			byte type = 0x00;
			// Without a buffer nothing is read, currentDataType keeps its old value, and 0 is
			// returned.
			if (this.buf != null)
			{
				this.currentDataType = this.buf.ReadByte();


				// With no nesting and no enforceAMF3 call, the first translation table applies;
				// otherwise the table below does, and an unlisted marker gives 0.
				if (this.amf3_mode == 0)
				{
					return readDataType(this.currentDataType);
				}

				if (this.currentDataType == AMF.TYPE_NUMBER ||
					this.currentDataType == AMF.TYPE_BOOLEAN)
				{
					type = AMF3.TYPE_NULL;
				}
				else if (this.currentDataType == AMF.TYPE_MOVIECLIP)
				{
					type = 0x70;
				}
				else if (this.currentDataType == AMF.TYPE_NULL)
				{
					type = AMF3.TYPE_BOOLEAN_TRUE;
				}
				else if (this.currentDataType == AMF.TYPE_OBJECT ||
						 this.currentDataType == AMF.TYPE_STRING)
				{
					type = AMF3.TYPE_BOOLEAN_FALSE;
				}
				else if (this.currentDataType == AMF.TYPE_UNDEFINED)
				{
					type = AMF3.TYPE_INTEGER;
				}
				else if (this.currentDataType == AMF.TYPE_DATE ||
						 this.currentDataType == AMF.TYPE_REFERENCE)
				{
					type = AMF3.TYPE_DATE;
				}
				else if (this.currentDataType == AMF.TYPE_ARRAY)
				{
					type = AMF3.TYPE_ARRAY;
				}
				else if (this.currentDataType == AMF.TYPE_END_OF_OBJECT)
				{
					type = AMF3.TYPE_STRING;
				}
				else if (this.currentDataType == AMF.TYPE_MIXED_ARRAY)
				{
					type = AMF3.TYPE_NUMBER;
				}
				else if (this.currentDataType == AMF.TYPE_LONG_STRING)
				{
					type = AMF3.TYPE_VECTOR_OBJECT;
				}
				else if (this.currentDataType == AMF.TYPE_UNSUPPORTED)
				{
					type = 0x3D;
				}
				else if (this.currentDataType == AMF.TYPE_RECORDSET)
				{
					type = 0x3E;
				}
				else if (this.currentDataType == AMF.TYPE_XML)
				{
					type = 0x3F;
				}
				else if (this.currentDataType == AMF.TYPE_CLASS_OBJECT)
				{
					type = 0x40;
				}
				else if (this.currentDataType == AMF.TYPE_AMF3_OBJECT)
				{
					type = 0x41;
				}
				else
				{
					type = 0x00;
				}
			}
			return type;
		}

		/// <summary>
		/// Reads a variable-length 29-bit integer. Up to three bytes give 7 bits each while their
		/// high bit is set, and a fourth byte, if reached, gives all 8 of its bits.
		/// </summary>
		private int readAMF3Integer()
		{
			int n = 0;
			int b = this.buf.ReadByte();

			int result = 0;
			while ((b & 0x80) != 0 && n < 3)
			{
				result <<= 7;
				result |= (b & 0x7f);

				b = this.buf.ReadByte();
				n++;
			}

			// For bytes 0x81 0x00, the first adds 1, then the stop byte makes the result 1 << 7 |
			// 0 = 128.
			if (n < 3)
			{
				result <<= 7;
				result |= b;
			}
			else
			{
				result <<= 8;
				result |= (b & 0xff);

				// Bit 28 is the sign of the 29-bit value and is spread into the top three bits:
				// four 0xFF bytes give 0x1FFFFFFF, which becomes -1.
				if ((result & 0x10000000) != 0)
				{
					result |= unchecked((int)0xE0000000);
				}
			}
			return result;
		}

		public object readNull(Type target)
		{
			return null;
		}

		public new bool readBoolean(System.Type target)
		{
			// The boolean is carried by the marker byte itself, so nothing more is read from the
			// buffer.
			return currentDataType == Amf3.AMF3.TYPE_BOOLEAN_TRUE;
		}

		public int readInteger(System.Type target)
		{
			return this.readAMF3Integer();
		}

		public new double readNumber(System.Type target)
		{
			return buf.ReadDouble();
		}

		public new string readString(Type target)
		{
			string returnValue;

			// The low bit of the header picks the case: 0 means the rest is an index into the
			// string table, and 1 means the rest is the byte length of inline text.
			int reference = readAMF3Integer();

			bool isLiteral = (reference & 0x01) == 0;

			// A header of 1 is the empty string, which is never put in the table and so never
			// takes an index.
			if (reference == 0x01)
			{
				returnValue = string.Empty;
			}
			else if (isLiteral)
			{
				// A header of 4 gives index 2.
				int index = reference >> 1;

				if (refStorage.stringReferences.Count == 0)
				{
					throw new DeserializationException(string.Format("String reference list is empty. refStorage.stringReferences.Count={0}", refStorage.stringReferences.Count));
				}
				else if (index >= refStorage.stringReferences.Count)
				{
					int inc = 0;
					string stringRefList = refStorage.stringReferences.Aggregate(string.Empty,
						(current, s) => string.Format("{0}\n[{1}]={2}", current, inc++, s));
					throw new DeserializationException(string.Format("index={0} is out of bound. refStorage.stringReferences=(see below)\n{1}", index, stringRefList));
				}

				returnValue = refStorage.stringReferences[index];
			}
			else
			{
				// A header of 11 gives 5 bytes, decoded with AMF3.CHARSET. The text is added to
				// the table, so its index is its order of first appearance.
				int length = reference >> 1;
				byte[] value = this.buf.ReadBytes(length);
				returnValue = AMF3.CHARSET.GetString(value);
				refStorage.stringReferences.Add(returnValue);
			}

			return returnValue;
		}

		/// <summary>
		/// Reads text of a given byte length and consumes one following zero byte if there is one;
		/// any other byte is stepped back over and left to be read.
		/// </summary>
		public string readString(int length)
		{
			byte[] value = buf.ReadBytes(length);
			string rtn = AMF3.CHARSET.GetString(value);
			byte test = buf.ReadByte();
			if (test != 0x00)
			{
				buf.BaseStream.Position = buf.BaseStream.Position - 1;
			}
			return rtn;
		}

		public new DateTime readDate(Type target)
		{
			int reference = readAMF3Integer();
			// A clear bit 0 means the rest is a reference index to a date read earlier.
			if ((reference & 1) == 0)
			{
				return (DateTime)getReference(reference >> 1);
			}
			else
			{
				// The inline form is a double of milliseconds since the Unix epoch in UTC, so 1000
				// gives one second past it; the result is registered for later references.
				double timeValue = buf.ReadDouble();
				DateTime result = this.FromUnixTime(timeValue);
				storeReference(result);
				return result;
			}
		}

		public DateTime FromUnixTime(double unixTime)
		{
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return epoch.AddMilliseconds(unixTime);
		}

		/// <summary>
		/// Reads an array header whose remaining bits are the dense count, then name-value pairs
		/// until an empty name, then the dense items.
		/// </summary>
		public object readArray(Deserializer deserializer, Type targetParam)
		{
			int reference = this.readAMF3Integer();
			if ((reference & 1) == 0)
			{
				object references = getReference(reference >> 1);
				if (references != null)
					return references;
			}
			reference >>= 1;
			string key = this.readString(typeof(string));
			this.amf3_mode++;
			object result = null;
			if (key == "")
			{
				List<object> list = new List<object>();
				// The list is registered before its items are read, so an item that refers back to
				// the array gets this same list.
				this.storeReference(list);
				for (int i = 0; i < reference; i++)
				{
					object value = deserializer.deserialize(this, typeof(object));
					list.Add(value);
				}
				result = list;
			}
			else
			{
				// Once any name is present, the whole array becomes a dictionary, with the dense
				// items keyed by position: a count of 2 with the name a gives keys a, 0 and 1.
				Dictionary<string, object> map = new Dictionary<string, object>();
				this.storeReference(map);
				while (key != "")
				{
					map[key] = deserializer.deserialize(this, typeof(object));
					key = this.readString(typeof(string));
				}
				for (int i = 0; i < reference; i++)
				{
					map[i.ToString()] = deserializer.deserialize(this, typeof(object));
				}
				result = map;
			}
			this.amf3_mode--;
			return result;
		}

		public new object readMap(Deserializer deserializer, Type target)
		{
			throw new InvalidOperationException("AMF3 doesn't support maps.");
		}

		public byte[] readByteArray(Type target)
		{
			int reference = readAMF3Integer();
			if ((reference & 1) == 0)
			{
				return (byte[])getReference(reference >> 1);
			}
			else
			{
				// The inline length is the header shifted right, so 9 gives 4 bytes; the array is
				// registered only after all its bytes are read.
				reference >>= 1;
				byte[] value = new byte[reference];
				for (int i = 0; i < reference; i++)
				{
					value[i] = buf.ReadByte();
				}
				storeReference(value);
				return value;
			}
		}

		public List<int> readVectorInt()
		{
			int reference = readAMF3Integer();
			if ((reference & 1) == 0)
			{
				return (List<int>)getReference(reference >> 1);
			}
			else
			{
				// The byte after the header, the fixed-length flag of AMF3 vectors, is skipped
				// unread; the list is registered before its items.
				buf.ReadByte();
				int length = reference >> 1;
				List<int> value = new List<int>(length);
				storeReference(value);
				for (int i = 0; i < length; i++)
				{
					value.Add(buf.ReadInt32());
				}
				return value;
			}
		}

		public List<long> readVectorUInt()
		{
			int reference = readAMF3Integer();
			if ((reference & 1) == 0)
			{
				return (List<long>)getReference(reference >> 1);
			}
			else
			{
				buf.ReadByte();
				int length = reference >> 1;
				List<long> value = new List<long>(length);
				storeReference(value);
				for (int i = 0; i < length; i++)
				{
					// The four bytes are assembled most significant first into a long, so FF FF FF
					// FF gives 4294967295 rather than -1.
					long uint32 = (long)(buf.ReadByte() & 0xFF) << 24;
					uint32 += (buf.ReadByte() & 0xFF) << 16;
					uint32 += (buf.ReadByte() & 0xFF) << 8;
					uint32 += buf.ReadByte() & 0xFF;
					value.Add(uint32);
				}
				return value;
			}
		}

		public List<double> readVectorNumber()
		{
			int reference = readAMF3Integer();
			if ((reference & 1) == 0)
			{
				return (List<double>)getReference(reference >> 1);
			}
			else
			{
				buf.ReadByte();
				int length = reference >> 1;

				List<double> value = new List<double>(length);
				storeReference(value);
				for (int i = 0; i < length; i++)
				{
					value.Add(buf.ReadDouble());

				}
				return value;
			}
		}

		public IList readVectorObject()
		{
			int reference = this.readAMF3Integer();
			if ((reference & 1) == 0)
			{
				return (IList)this.getReference(reference >> 1);
			}
			else
			{
				buf.ReadByte();
				int length = reference >> 1;
				// Elements go into a List of the type that TypeRegistry gives for the name, or
				// into a List<object> when it gives none; adding an element of another type
				// through IList throws.
				var typeName = this.readString(typeof(string));
				IList value;
				var type = TypeRegistry.GetTypeFromClassName(typeName);
				if (type != null)
				{
					var arrayType = typeof(List<>).MakeGenericType(type);
					value = (IList)Activator.CreateInstance(arrayType);
				}
				else
				{
					value = new List<object>();
				}

				storeReference(value);
				// A fresh Deserializer reads the elements here, whereas the other methods use the
				// caller's.
				var deserializer = new Deserializer();

				for (int i = 0; i < length; i++)
				{
					object obj = deserializer.deserialize(this, typeof(object));
					value.Add(obj);
				}
				return value;
			}
		}

		protected object newInstance(string className)
		{
			object targetObject = null;
			// An empty or null class name gives null without consulting TypeRegistry.
			if ("".Equals(className) || className == null)
			{
				return targetObject;
			}
			targetObject = TypeRegistry.CreateInstanceFromClassName(className);

			return targetObject;
		}

		public void reset()
		{
			clearReferences();
		}

		/// <summary>
		/// Reads a typed object: a header, its traits and its member values, then creates and fills
		/// the instance.
		/// </summary>
		public object readObject(Deserializer deserializer, Type target)
		{
			// peek into the data to decide which object to fill
			int reference = readAMF3Integer();
			if ((reference & 1) == 0)
			{
				object result = getReference(reference >> 1);
				if (result != null)
				{
					return result;
				}

				// It should be ok to read 1 byte here since the header was
				// specifically declared if this would be broken otherwise
				// I'd know no other way
				byte test = buf.ReadByte();
				if (test != AMF.TYPE_REFERENCE)
				{
					buf.ReadByte();
				}
			}
			// After this shift, bit 0 tells whether the traits are inline or refer to traits read
			// earlier.
			reference >>= 1;

			int attributeCount;
			string typeName;
			List<string> attributeNames = null;
			object targetObject = null;

			bool inlineTraits = (reference & 1) == 1;
			if (!inlineTraits)
			{
				// For traits by reference, the remaining bits index classReferences, so a value of
				// 2 at this point picks entry 1.
				ClassReference classRef = refStorage.classReferences[reference >> 1];

				typeName = classRef.className;
				attributeNames = classRef.attributeNames;
				reference = classRef.type;
				if (attributeNames != null)
				{
					// Rebuilds the inline layout from the stored trait, with the kind in the low
					// two bits and the member count above them, so the switch below treats both
					// paths alike.
					reference |= attributeNames.Count << 2;
				}
			}
			else
			{
				// For inline traits, after this shift the low two bits give the kind and the rest
				// the number of sealed member names; a value of 4 would mean kind bits 0 and one
				// name.
				reference >>= 1;
				typeName = readString(typeof(string));
			}
			this.amf3_mode++;

			Dictionary<string, object> properties =
				new Dictionary<string, object>();

			// A placeholder is registered under this object's index before any member is read, so
			// a nested value that refers back receives it until the real object exists.
			PendingObject pendingObject = new PendingObject();
			int pendingId = this.storeReference(pendingObject);

			switch (reference & 0x03)
			{
				case (AMF3.TYPE_OBJECT_PROPERTY):
					{
						attributeCount = reference >> 2;

						// Names are read only for inline traits and then kept as a class reference
						// in read order; for referenced traits, the cached names are reused and
						// the values follow in the same order.
						if (attributeNames == null)
						{
							attributeNames = new List<string>(attributeCount);
							for (int i = 0; i < attributeCount; i++)
							{
								attributeNames.Add(readString(typeof(string)));
							}
							refStorage.classReferences.Add(new ClassReference(typeName, AMF3.TYPE_OBJECT_PROPERTY, attributeNames));
						}
						foreach (string attributeName in attributeNames)
						{
							properties.Add(attributeName, deserializer.deserialize(this, typeof(object)));
						}
					}
					break;

				case (AMF3.TYPE_OBJECT_EXTERNALIZABLE):
					{
						// Externalizable objects have to be created up front, because they read
						// their own data through readExternal.
						if ("".Equals(typeName))
						{
							throw new InvalidOperationException("Classname is required to load an Externalizable object");
						}
						targetObject = this.newInstance(typeName);
						if (targetObject == null)
						{
							throw new TypeLoadException(String.Format("Could not instantiate class: {0}", typeName));
						}
						if (!(targetObject is IExternalizable))
						{
							throw new InvalidOperationException(String.Format("Class must implement the IExternalizable interface: {0}", typeName));
						}
						if (inlineTraits)
						{
							refStorage.classReferences.Add(new ClassReference(typeName, AMF3.TYPE_OBJECT_EXTERNALIZABLE, null));
						}
						// The object is stored under the pending index before readExternal, so a
						// back-reference in its own data finds the real object.
						this.storeReference(pendingId, targetObject);
						((IExternalizable)targetObject).readExternal(new DataInput(this, deserializer));
					}
					break;

				case (AMF3.TYPE_OBJECT_VALUE):
					{
						attributeCount = reference >> 2;

						if (attributeNames == null)
						{
							attributeNames = new List<string>(attributeCount);
							for (int i = 0; i < attributeCount; i++)
							{
								attributeNames.Add(readString(typeof(string)));
							}
							refStorage.classReferences.Add(new ClassReference(typeName, AMF3.TYPE_OBJECT_VALUE, attributeNames));
						}
						foreach (string attributeName in attributeNames)
						{
							properties.Add(attributeName, deserializer.deserialize(this, typeof(object)));
						}
						// At the end of the stream no dynamic members are read; otherwise
						// name-value pairs follow until an empty name.
						if (buf.BaseStream.Position < buf.BaseStream.Length)
						{
							string propertyName = readString(typeof(string));
							while (!"".Equals(propertyName))
							{
								object property = deserializer.deserialize(this, typeof(object));
								properties.Add(propertyName, property);
								propertyName = readString(typeof(string));
							}
						}
					}
					break;

				default:
					{
						if ("".Equals(typeName))
						{
							throw new InvalidOperationException("Classname is required to load an Externalizable object");
						}
						targetObject = this.newInstance(typeName);
						if (targetObject == null)
						{
							throw new TypeLoadException(String.Format("Could not instantiate class: {0}", typeName));
						}
						if (!(targetObject is IExternalizable))
						{
							throw new InvalidOperationException(String.Format("Class must implement the IExternalizable interface: {0}", typeName));
						}
						if (inlineTraits)
						{
							// Same as the externalizable case, except that the trait is recorded
							// with AMF3.TYPE_OBJECT_PROXY.
							refStorage.classReferences.Add(new ClassReference(typeName, AMF3.TYPE_OBJECT_PROXY, null));
						}
						this.storeReference(pendingId, targetObject);
						((IExternalizable)targetObject).readExternal(new DataInput(this, deserializer));
					}
					break;
			}
			this.amf3_mode--;
			// Only the member-list kinds reach this point without an instance, so the object is
			// created after its members have been read.
			if (targetObject == null)
			{
				targetObject = this.newInstance(typeName);
				if (targetObject == null)
				{
					Log.Error("No class of type '{0}' found in AssemblyTypeUtils, make sure your 'RebaseClass' is done properly or that the Java and C# classes have the same canonical name.", typeName);
					// An unknown class name becomes an ASObject that carries the name, so the data
					// is kept.
					targetObject = new ASObject(typeName);
				}
				if (targetObject != null)
				{
					// Replaces the placeholder under the same index, so references read from now
					// on get the real object.
					storeReference(pendingId, targetObject);

					var objType = targetObject.GetType();

					// Members of other objects that received this object's placeholder are set to
					// the real object now.
					pendingObject.resolveProperties(this, targetObject);

					var props = properties;
					foreach (var asVar in props)
					{
						var name = asVar.Key;
						object data = asVar.Value;
						// A member that got this object's own placeholder refers to the object
						// itself.
						if (data == pendingObject)
						{
							data = targetObject;
						}

						// For a member holding the placeholder of an object still being read
						// further out, that placeholder is asked to set the member once its object
						// is created.
						if (data is PendingObject)
						{
							((PendingObject)data).addPendingProperty(targetObject, objType, name);
						}
						else
							SetObjectProperty(targetObject, objType, name, data);
					}
				}
			}
			return targetObject;
		}

		/// <summary>
		/// Reads a dictionary: a header holding the entry count, one skipped byte, then each key
		/// followed by its value.
		/// </summary>
		public Dictionary<object, object> readDictionary(Deserializer deserializer, Type target)
		{
			int reference = readAMF3Integer();
			if ((reference & 1) == 0)
			{
				var value = getReference(reference >> 1);
				// A reference whose stored value isn't a Dictionary<object, object> gives null
				// through the as cast.
				if (value != null)
					return value as Dictionary<object, object>;
			}

			this.amf3_mode++;

			buf.ReadByte();
			Dictionary<object, object> dictionary = new Dictionary<object, object>();
			// Registered before its entries, so entries that refer back get this dictionary.
			storeReference(dictionary);
			reference >>= 1;
			for (int i = 0; i < reference; i++)
			{
				object key = deserializer.deserialize(this, typeof(object));
				object value = deserializer.deserialize(this, typeof(object));
				// Add throws on a duplicate or null key.
				dictionary.Add(key, value);
			}
			this.amf3_mode--;
			return dictionary;
		}

		/// <summary>
		/// Sets a member by name: an ASObject through its indexer, and other types through a public
		/// field first.
		/// </summary>
		public void SetObjectProperty(object aObject, Type objType, string key, object value)
		{
			if (aObject is ASObject)
			{
				((ASObject)aObject)[key] = value;
			}
			else
			{
				var fieldInfo = objType.GetField(key);
				if (fieldInfo != null)
				{
					var assignableValue = GetAssignableValue(value, fieldInfo.FieldType);

					fieldInfo.SetValue(aObject, assignableValue);
				}
				else
				{
					// When no public field has the name, a public property is tried; a name
					// matching neither, or a read-only property, is skipped without error.
					var propertyInfo = objType.GetProperty(key);
					if (propertyInfo != null)
					{
						if (propertyInfo.CanWrite)
						{
							var assignableValue = GetAssignableValue(value, propertyInfo.PropertyType);
							try
							{
								propertyInfo.SetValue(aObject, assignableValue, null);
							}
							catch(Exception ex)
							{
								string message = string.Format("Could not set value for property=\"{0}\" on Type='{1}'. This is often due to an faulty code block inside the property setter. Check inner exception for details.", propertyInfo.Name, objType);

								// A setter that throws is wrapped in a DeserializationException
								// naming the property and the type.
								throw new DeserializationException(message, ex);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Values that are already assignable come back as they are, and null stays null;
		/// IConvertible values are converted, and other values go to ConvertArrayType.
		/// </summary>
		public object GetAssignableValue(object value, Type typefield)
		{
			object newValue = value;

			if (newValue != null)
			{
				var valueType = value.GetType();
				if (!typefield.IsAssignableFrom(valueType))
				{
					newValue = newValue as IConvertible;
					if (newValue != null)
					{
						// Nullable fields convert to their underlying type, and enums through
						// their underlying integer: a double 2 becomes enum value 2, and a double
						// 3.0 becomes int 3 for an int field. Convert.ChangeType throws if the
						// conversion fails.
						var targetType = Nullable.GetUnderlyingType(typefield) ?? typefield;
						newValue = targetType.IsEnum
							? Enum.ToObject(targetType, Convert.ChangeType(newValue, Enum.GetUnderlyingType(targetType)))
							: Convert.ChangeType(newValue, targetType);
						if (!typefield.IsAssignableFrom(typefield))
						{
							newValue = null;
						}
					}
					else
					{
						newValue = ConvertArrayType(value, typefield);
					}
				}
			}

			return newValue;
		}

		/// <summary>
		/// Rebuilds a collection in the shape of the field, converting each element; gives null
		/// when no case fits.
		/// </summary>
		public object ConvertArrayType(object value, Type fieldType)
		{
			object newValue = null;
			var valueType = value.GetType();

			if (valueType.IsGenericType && fieldType.IsGenericType)
			{
				var valueTypes = valueType.GetGenericArguments();
				var fieldTypes = fieldType.GetGenericArguments();

				if (valueTypes.Length == 2 && fieldTypes.Length == 2)
				{
					// Two type arguments on both sides are taken as a dictionary, rebuilt as a
					// Dictionary with the field's key and value types.
					var dicType = typeof(Dictionary<,>).MakeGenericType(fieldTypes[0], fieldTypes[1]);
					var dic = (IDictionary)Activator.CreateInstance(dicType);

					var keys = ((IDictionary)value).Keys;
					foreach (var valueKey in keys)
					{
						var valueKeyConvert = GetAssignableValue(valueKey, fieldTypes[0]);
						// Keys that convert to null are left out.
						if (valueKeyConvert != null)
						{
							dic.Add(valueKeyConvert, GetAssignableValue(((IDictionary)value)[valueKey], fieldTypes[1]));
						}
					}

					newValue = dic;
				}
				else if (valueTypes.Length == 1 && fieldTypes.Length == 1)
				{
					IList convertedList = null;
					// An interface field such as IList<T> gets a List<T>; a concrete field type is
					// created as is, so it needs a parameterless constructor.
					if (fieldType.IsInterface)
					{
						var arrType = typeof(List<>).MakeGenericType(fieldTypes[0]);
						convertedList = (IList)Activator.CreateInstance(arrType);
					}
					else
					{
						convertedList = (IList)Activator.CreateInstance(fieldType);
					}

					var valueListArgType = convertedList.GetType().GetGenericArguments()[0];

					IList valueList = (IList)value;
					int count = valueList.Count;
					for (int i = 0; i < count; i++)
					{
						var valueListVal = GetAssignableValue(valueList[i], valueListArgType);
						convertedList.Add(valueListVal);
					}

					newValue = convertedList;
				}
			}
			else if (fieldType.IsGenericType)
			{
				// A value that isn't generic but is an IList, such as an array, becomes a List of
				// the field's first type argument, with each element converted.
				if (value is IList)
				{
					var fieldTypes = fieldType.GetGenericArguments();

					var arrType = typeof(List<>).MakeGenericType(fieldTypes[0]);
					var convertedList = (IList)Activator.CreateInstance(arrType);

					IList valueList = (IList)value;
					int count = valueList.Count;
					for (int i = 0; i < count; i++)
					{
						var valueListVal  = valueList[i];
						convertedList.Add(GetAssignableValue(valueListVal, fieldTypes[0]));
					}

					newValue = convertedList;
				}
			}
			else if (fieldType.IsArray)
			{
				if (value is IList)
				{
					var userList = value as IList;
					var convertedArr = (Array)Activator.CreateInstance(fieldType, new object[] { userList.Count });

					for (int i = 0; i < userList.Count; i++)
					{
						convertedArr.SetValue(userList[i], i);
					}

					newValue = convertedArr;
				}
			}

			return newValue;
		}

		/// <summary>
		/// Reads a 16-bit length followed by that many bytes of text.
		/// </summary>
		public static string getString(AMFBinaryReader buf)
		{
			int length = buf.ReadInt16();
			byte[] value = buf.ReadBytes(length);
			string result = AMF3.CHARSET.GetString(value);
			return result;
		}

		/// <summary>
		/// Looks three bytes ahead for two zero bytes and the end-of-object marker, then steps
		/// back, so the stream must be seekable; true means more members follow.
		/// </summary>
		public Boolean hasMoreProperties()
		{
			byte zero = 0;
			byte latest = buf.ReadByte();
			byte latest2 = buf.ReadByte();
			byte latest3 = buf.ReadByte();
			Boolean result = (latest == zero && latest2 == zero && latest3 == AMF.TYPE_END_OF_OBJECT);
			buf.BaseStream.Position = buf.BaseStream.Position - 3;
			return !result;
		}

		/// <summary>
		/// Reads name-value pairs with 16-bit-length names until the end sequence, then steps over
		/// it.
		/// </summary>
		protected void readKeyValues(Dictionary<string, object> result, Deserializer deserializer)
		{
			while (hasMoreProperties())
			{
				string key = readPropertyName();
				object val = deserializer.deserialize(this, typeof(object));
				result.Add(key, val);
				if (hasMoreProperties())
				{
					skipPropertySeparator();
				}
			}
			skipEndObject();
		}

		protected Dictionary<string, object> readSimpleObject(Deserializer deserializer)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			this.readKeyValues(result, deserializer);
			// Registered only after its members are read, unlike arrays and dictionaries, so its
			// index comes after theirs.
			this.storeReference(result);
			return result;
		}

		public string readPropertyName()
		{
			return Input.getString(buf);
		}

		public void skipPropertySeparator()
		{
		}

		public void skipEndObject()
		{
			// Skips the three bytes that hasMoreProperties checks for.
			this.buf.BaseStream.Position += 3;
		}

		/// <summary>
		/// Stands in for an object still being read and records the members that received it, so
		/// they can be set once the real object exists.
		/// </summary>
		protected class PendingObject
		{
			private class PendingProperty
			{
				public object obj;
				public Type klass;
				public string name;
				public PendingProperty(object obj, Type klass, string name)
				{
					this.obj = obj;
					this.klass = klass;
					this.name = name;
				}
			}
			private List<PendingProperty> properties;


			public PendingObject()
			{
			}

			public void addPendingProperty(object obj, Type klass, string name)
			{
				if (properties == null)
				{
					properties = new List<PendingProperty>();
				}
				properties.Add(new PendingProperty(obj, klass, name));
			}

			public void resolveProperties(Input input, object result)
			{
				if (properties != null)
				{
					foreach (PendingProperty pendingProperty in properties)
					{
						input.SetObjectProperty(pendingProperty.obj, pendingProperty.klass, pendingProperty.name, result);
					}
					// The list is cleared after resolving, so a second call sets nothing again.
					properties.Clear();
				}
			}
		}

	}
}
