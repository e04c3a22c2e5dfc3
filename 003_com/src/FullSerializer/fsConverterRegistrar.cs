using FullSerializer.Internal;

namespace FullSerializer {
	/// <summary>
	/// Has no fields or logic; the constructor is empty.
	/// </summary>
	internal class fsConverterRegistrar {
		public fsConverterRegistrar() {
		}
	}
}
