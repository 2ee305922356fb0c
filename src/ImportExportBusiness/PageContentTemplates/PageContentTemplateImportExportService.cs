/*
 * Ties the shared encrypted-file import and export to page-content-template entities. Each method
 * only forwards to the base class, and appId chooses the application written or read.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models.PagesModels;

namespace GALREVAN.WidgetMng.ImportExportBusiness.PageContentTemplates
{
	public class PageContentTemplateImportExportService : JsonImportExportService<PageContentTemplateEntity>, IPageContentTemplateImportExportService
	{
		public PageContentTemplateImportExportService(WidgetMngDbContext dbContext, IConfiguration configuration) : base(dbContext, configuration)
		{
		}

		public Task ImportJsonPageContentTemplate(Guid appId, string filePath)
		{
			return ImportAsync(appId, filePath);
		}

		public Task ExportJsonPageContentTemplate(Guid appId, string filePath, string fileName, PageContentTemplateQueryModel queryModel)
		{
			// A null query model means null ids, so every template of the application is exported.
			return ExportAsync(appId, filePath, queryModel?.Ids);
		}

		public Task<List<PageContentTemplateResponseModel>> DecryptJsonPageContentTemplate(string filePath)
		{
			// Decrypts into the response model rather than the entity, so nothing is stored.
			return DecryptAsync<PageContentTemplateResponseModel>(filePath);
		}
	}
}
