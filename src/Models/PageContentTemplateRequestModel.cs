/*
 * Holds one posted file, which model validation requires to be present.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.WidgetMng.Apis.Models
{
    public class PageContentTemplateRequestModel
	{
		[Required]
		public IFormFile File { get; set; }
	}
}
