namespace GALREVAN.WidgetMng.Models
{
	/// <summary>
	/// An item as its export file holds it.
	/// </summary>
	public class LayoutResponseModel
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string Content { get; set; }
	}
}
