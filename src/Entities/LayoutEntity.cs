/*
 * Item with Content text; ApplicationId plus Id form its composite key.
 */
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.WidgetMng.Entities
{
	[PrimaryKey(nameof(ApplicationId), nameof(Id))]
	public class LayoutEntity : ApplicationItemEntity
	{
		public string Content { get; set; }
	}
}
