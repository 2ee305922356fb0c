/*
 * Item with Definition text; ApplicationId plus Id form its key.
 */
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.WidgetMng.Entities
{
	[PrimaryKey(nameof(ApplicationId), nameof(Id))]
	public class ModuleDefinitionEntity : ApplicationItemEntity
	{
		public string Definition { get; set; }
	}
}
