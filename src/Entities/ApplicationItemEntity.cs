using System.Text.Json.Serialization;

namespace GALREVAN.WidgetMng.Entities
{
	/// <summary>
	/// What every imported and exported item has. An item is stored under its application, which
	/// its file does not carry: the import assigns it, so one file can be imported into two
	/// applications.
	/// </summary>
	public abstract class ApplicationItemEntity
	{
		public Guid Id { get; set; }
		[JsonIgnore]
		public Guid ApplicationId { get; set; }
		public string Name { get; set; }
	}
}
