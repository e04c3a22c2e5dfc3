/*
 * Lists the outcomes an add can report, from None through UnknowError.
 */
namespace BelmeZa
{
	using AllalorTools;

	public enum RDataAddResult
	{
		None,
		Added,
		Modified,
		UnknowError
	}
}
