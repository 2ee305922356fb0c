/*
 * Imports and exports an application's module-definition files, or reads one back as entities
 * whose ApplicationId stays unset, because files carry none.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models;

namespace GALREVAN.WidgetMng.ImportExportBusiness.ModuleDefinitions
{
	public interface IModuleDefinitionImportExportService
	{
		Task ImportJsonModuleDefinitions(Guid appId, string filePath);

		Task ExportJsonModuleDefinitions(Guid appId, string filePath, string fileName, ModuleDefinitionQueryModel queryModel);

		Task<List<ModuleDefinitionEntity>> DecryptJsonModuleDefinitions(string filePath);
	}
}
