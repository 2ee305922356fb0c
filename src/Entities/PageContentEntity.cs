/*
 * Item with Content text; ApplicationId plus Id form its key.
 */
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.WidgetMng.Entities
{
	[PrimaryKey(nameof(ApplicationId), nameof(Id))]
	public class PageContentEntity : ApplicationItemEntity
	{
		public string Content { get; set; }
	}
}
