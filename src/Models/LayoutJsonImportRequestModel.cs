/*
 * Binds the uploaded layout file from form data; model validation requires it.
 */
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.WidgetMng.Apis.Models
{
    public class LayoutJsonImportRequestModel
    {
        [Required]
		public IFormFile File { get; set; }
    }
}
