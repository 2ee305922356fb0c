/*
 * Ties the shared encrypted-file import and export to module-definition entities. Each method only
 * forwards to the base class, and appId chooses the application written or read.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models;

namespace GALREVAN.WidgetMng.ImportExportBusiness.ModuleDefinitions
{
	public class ModuleDefinitionImportExportService : JsonImportExportService<ModuleDefinitionEntity>, IModuleDefinitionImportExportService
	{
		public ModuleDefinitionImportExportService(WidgetMngDbContext dbContext, IConfiguration configuration) : base(dbContext, configuration)
		{
		}

		public Task ImportJsonModuleDefinitions(Guid appId, string filePath)
		{
			return ImportAsync(appId, filePath);
		}

		public Task ExportJsonModuleDefinitions(Guid appId, string filePath, string fileName, ModuleDefinitionQueryModel queryModel)
		{
			// A null query model means null ids, so the whole application is exported.
			return ExportAsync(appId, filePath, queryModel?.Ids);
		}

		public Task<List<ModuleDefinitionEntity>> DecryptJsonModuleDefinitions(string filePath)
		{
			// The entities come back with Definition filled and ApplicationId unset.
			return DecryptAsync<ModuleDefinitionEntity>(filePath);
		}
	}
}
