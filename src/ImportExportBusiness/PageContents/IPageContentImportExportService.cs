/*
 * Imports and exports an application's page-content files, or reads one back as response models
 * without storing.
 */
using GALREVAN.WidgetMng.Models.PagesModels;

namespace GALREVAN.WidgetMng.ImportExportBusiness.PageContents
{
	public interface IPageContentImportExportService
	{
		Task ImportJsonPageContent(Guid appId, string filePath);

		Task ExportJsonPageContent(Guid appId, string filePath, string fileName, PageContentQueryModel queryModel);

		Task<List<PageContentResponseModel>> DecryptJsonPageContent(string filePath);
	}
}
