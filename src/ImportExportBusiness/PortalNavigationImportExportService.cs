/*
 * Ties the shared encrypted-file import and export to navigation entities. Each method only
 * forwards to the base class, and appId chooses the application written or read.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models.Navigation;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
	public class PortalNavigationImportExportService : JsonImportExportService<PortalNavigationEntity>, IPortalNavigationImportExportService
	{
		public PortalNavigationImportExportService(WidgetMngDbContext dbContext, IConfiguration configuration) : base(dbContext, configuration)
		{
		}

		public Task ImportJsonNavigations(Guid appId, string filePath)
		{
			return ImportAsync(appId, filePath);
		}

		public Task ExportJsonNavigations(Guid appId, string filePath, string fileName, PortalNavigationQueryModel queryModel)
		{
			// A null query model means null ids, so every navigation of the application is
			// exported.
			return ExportAsync(appId, filePath, queryModel?.Ids);
		}

		public Task<List<PortalNavigationEntity>> DecryptJsonNavigations(string filePath)
		{
			// Returns the entities themselves; their JsonIgnore ApplicationId is not read from the
			// file.
			return DecryptAsync<PortalNavigationEntity>(filePath);
		}
	}
}
