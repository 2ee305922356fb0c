namespace GALREVAN.WidgetMng.Models.Navigation
{
	/// <summary>
	/// Which items an export writes: those whose Id is in Ids, or all where Ids is missing or empty.
	/// </summary>
	public class PortalNavigationQueryModel
	{
		public List<Guid> Ids { get; set; }
	}
}
