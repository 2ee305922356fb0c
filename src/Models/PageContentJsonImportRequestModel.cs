/*
 * Binds the uploaded page content file from form data; model validation requires it.
 */
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.WidgetMng.Apis.Models
{
    public class PageContentJsonImportRequestModel
    {
        [Required]
		public IFormFile File { get; set; }
    }
}
