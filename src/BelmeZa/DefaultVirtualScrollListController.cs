namespace BelmeZa
{
	/// <summary>
	/// Store and Update a list of <see cref=" VirtualScrollItem"/>
	/// </summary>
	public class DefaultVirtualScrollListController : AbstractVirtualScrollListController<VirtualScrollItemMetaData>
	{
	}
}
