/*
 * Item with a Url; ApplicationId plus Id form its key.
 */
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.WidgetMng.Entities
{
	[PrimaryKey(nameof(ApplicationId), nameof(Id))]
	public class PortalNavigationEntity : ApplicationItemEntity
	{
		public string Url { get; set; }
	}
}
