/*
 * EF Core context with one table per item type. The shared import/export base reaches each table
 * through Set<TEntity>(), and FindAsync there takes the application and then the Id, in key order.
 */
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.WidgetMng.Entities
{
	public class WidgetMngDbContext : DbContext
	{
		public WidgetMngDbContext(DbContextOptions<WidgetMngDbContext> options) : base(options)
		{
		}

		public DbSet<LayoutEntity> Layouts { get; set; }
		public DbSet<ModuleDefinitionEntity> ModuleDefinitions { get; set; }
		public DbSet<PageContentEntity> PageContents { get; set; }
		public DbSet<PageContentTemplateEntity> PageContentTemplates { get; set; }
		public DbSet<PortalNavigationEntity> PortalNavigations { get; set; }
	}
}
