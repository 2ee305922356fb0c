/*
 * Imports and exports an application's layout files, or reads one back as response models without
 * storing anything.
 */
using GALREVAN.WidgetMng.Models;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
	public interface ILayoutImportExportService
	{
		Task ImportJsonLayouts(Guid appId, string filePath);

		Task ExportJsonLayouts(Guid appId, string filePath, string fileName, LayoutQueryModel queryModel);

		Task<List<LayoutResponseModel>> DecryptJsonLayouts(string filePath);
	}
}
