/*
 * Ties the shared encrypted-file import and export to page-content entities. Each method only
 * forwards to the base class, and appId chooses the application written or read.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models.PagesModels;

namespace GALREVAN.WidgetMng.ImportExportBusiness.PageContents
{
	public class PageContentImportExportService : JsonImportExportService<PageContentEntity>, IPageContentImportExportService
	{
		public PageContentImportExportService(WidgetMngDbContext dbContext, IConfiguration configuration) : base(dbContext, configuration)
		{
		}

		public Task ImportJsonPageContent(Guid appId, string filePath)
		{
			return ImportAsync(appId, filePath);
		}

		public Task ExportJsonPageContent(Guid appId, string filePath, string fileName, PageContentQueryModel queryModel)
		{
			// A null query model means null ids, so the whole application is exported.
			return ExportAsync(appId, filePath, queryModel?.Ids);
		}

		public Task<List<PageContentResponseModel>> DecryptJsonPageContent(string filePath)
		{
			// Decrypts into the response model, not the entity, so only Id, Name and Content
			// return.
			return DecryptAsync<PageContentResponseModel>(filePath);
		}
	}
}
