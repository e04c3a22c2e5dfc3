/*
 * Opens resources embedded in an assembly's manifest and turns image resources into textures.
 * Every overload narrows down to the one that takes an assembly and a path. When no assembly is
 * given, it uses the caller's assembly or loads one by name, and when no path is given it uses the
 * default prefix. The image overloads then read the whole stream into a Texture2D.
 */
using UnityEngine;

using System.IO;
using System.Reflection;

namespace BelmeZa.Core.Utils
{
	public class EmbeddedResourceLoader
	{
		/// <summary>
		/// Filled with the assembly's simple name: an assembly named Game gives the prefix
		/// Game.Resources, so a resource icon.png is looked up as Game.Resources.icon.png.
		/// </summary>
		private static string DEFAULT_RESOURCE_PATH = "{0}.Resources";

		public static Stream GetResource(string aResourceName)
		{
			// GetCallingAssembly returns the assembly of the code that called this overload, so
			// resources come from the caller and not from this library.
			Assembly aAssembly = Assembly.GetCallingAssembly();
			return GetResource(aAssembly, aResourceName);
		}

		public static Stream GetResource(string aAssemblyName, string aResourceName)
		{
			var aAssembly = Assembly.Load(new AssemblyName(aAssemblyName));
			return GetResource(aAssembly, aResourceName);
		}

		public static Stream GetResource(string aAssemblyName, string aPath, string aResourceName)
		{
			var aAssembly = Assembly.Load(new AssemblyName(aAssemblyName));
			return GetResource(aAssembly, aPath, aResourceName);
		}

		public static Stream GetResource(Assembly aAssembly, string aResourceName)
		{
			var aPath = string.Format(DEFAULT_RESOURCE_PATH, aAssembly.GetName().Name);
			return GetResource(aAssembly, aPath, aResourceName);
		}

		public static Stream GetResource(Assembly aAssembly, string aPath, string aResourceName)
		{
			return aAssembly.GetManifestResourceStream(string.Format(string.Format("{0}.{1}", aPath, aResourceName)));
		}

		public static Texture2D GetResourceImage(string aResourceName)
		{
			Assembly aAssembly = Assembly.GetCallingAssembly();
			return GetResourceImage(aAssembly, aResourceName);
		}

		public static Texture2D GetResourceImage(string aAssemblyName, string aResourceName)
		{
			var aAssembly = Assembly.Load(new AssemblyName(aAssemblyName));
			return GetResourceImage(aAssembly, aResourceName);
		}

		public static Texture2D GetResourceImage(string aAssemblyName, string aPath, string aResourceName)
		{
			var aAssembly = Assembly.Load(new AssemblyName(aAssemblyName));
			return GetResourceImage(aAssembly, aPath, aResourceName);
		}

		public static Texture2D GetResourceImage(Assembly aAssembly, string aResourceName)
		{
			using (Stream aStream = GetResource(aAssembly, aResourceName))
			{
				return GetTexture(aStream);
			}
		}

		public static Texture2D GetResourceImage(Assembly aAssembly, string aPath, string aResourceName)
		{
			using (Stream aStream = GetResource(aAssembly, aPath, aResourceName))
			{
				return GetTexture(aStream);
			}
		}

		private static Texture2D GetTexture(Stream aStream)
		{
			Texture2D aResult;

			using (BinaryReader aReader = new BinaryReader(aStream))
			{
				// The 1x1 size is a placeholder; LoadImage replaces it with the size and format of
				// the decoded image.
				aResult = new Texture2D(1, 1);
				aResult.LoadImage(aReader.ReadBytes((int)aReader.BaseStream.Length));
				// HideAndDontSave keeps the texture out of the hierarchy and out of scene saves.
				aResult.hideFlags = HideFlags.HideAndDontSave;
			}

			return aResult;
		}
	}
}
