/*
 * Item with Content text; one Id may recur under different applications.
 */
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.WidgetMng.Entities
{
	[PrimaryKey(nameof(ApplicationId), nameof(Id))]
	public class PageContentTemplateEntity : ApplicationItemEntity
	{
		public string Content { get; set; }
	}
}
