namespace GALREVAN.WidgetMng.Models.PagesModels
{
	/// <summary>
	/// An item as its export file holds it.
	/// </summary>
	public class PageContentResponseModel
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string Content { get; set; }
	}
}
