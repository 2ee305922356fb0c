/*
 * Imports and exports an application's navigation files, or reads one back as entities whose
 * ApplicationId stays unset, because the file carries none.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models.Navigation;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
	public interface IPortalNavigationImportExportService
	{
		Task ImportJsonNavigations(Guid appId, string filePath);

		Task ExportJsonNavigations(Guid appId, string filePath, string fileName, PortalNavigationQueryModel queryModel);

		Task<List<PortalNavigationEntity>> DecryptJsonNavigations(string filePath);
	}
}
