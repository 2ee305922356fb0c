/*
 * Imports and exports an application's page-content-template files, or reads one back as response
 * models holding just Id, Name and Content.
 */
using GALREVAN.WidgetMng.Models.PagesModels;

namespace GALREVAN.WidgetMng.ImportExportBusiness.PageContentTemplates
{
	public interface IPageContentTemplateImportExportService
	{
		Task ImportJsonPageContentTemplate(Guid appId, string filePath);

		Task ExportJsonPageContentTemplate(Guid appId, string filePath, string fileName, PageContentTemplateQueryModel queryModel);

		Task<List<PageContentTemplateResponseModel>> DecryptJsonPageContentTemplate(string filePath);
	}
}
