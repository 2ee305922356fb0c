/*
 * Binds the posted module definition file from form data; model validation requires it.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.WidgetMng.Apis.Models
{
    public class ModuleDefinitionJsonImportRequestModel
	{
		[Required]
		public IFormFile File { get; set; }
	}
}
