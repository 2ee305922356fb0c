/*
 * Ties the shared encrypted-file import and export to layout entities. Each method only forwards
 * to the base class, and appId decides which application is written or read.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
	public class LayoutImportExportService : JsonImportExportService<LayoutEntity>, ILayoutImportExportService
	{
		public LayoutImportExportService(WidgetMngDbContext dbContext, IConfiguration configuration) : base(dbContext, configuration)
		{
		}

		public Task ImportJsonLayouts(Guid appId, string filePath)
		{
			return ImportAsync(appId, filePath);
		}

		public Task ExportJsonLayouts(Guid appId, string filePath, string fileName, LayoutQueryModel queryModel)
		{
			// A null query model gives null ids, and ExportAsync then writes every layout.
			return ExportAsync(appId, filePath, queryModel?.Ids);
		}

		public Task<List<LayoutResponseModel>> DecryptJsonLayouts(string filePath)
		{
			return DecryptAsync<LayoutResponseModel>(filePath);
		}
	}
}
