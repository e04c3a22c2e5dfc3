using FullSerializer.Internal;

namespace FullSerializer {
	/// <summary>
	/// Lists the generated direct converters (the classes of FullSerializer.Speedup); every
	/// fsSerializer reads Converters when it is built and uses these for their model types.
	/// </summary>
	internal class fsConverterRegistrar {
		public static readonly System.Collections.Generic.List<System.Type> Converters = System.Linq.Enumerable.ToList(
			System.Linq.Enumerable.Where(typeof(fsConverterRegistrar).Assembly.GetTypes(),
				type => type.Namespace == "FullSerializer.Speedup" && !type.IsAbstract && typeof(fsDirectConverter).IsAssignableFrom(type)));

		public fsConverterRegistrar() {
		}
	}
}
