using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Hangfire;
using GALREVAN.Framework.Hangfire.Apis;
using GALREVAN.WidgetMng.Apis.Models;
using GALREVAN.WidgetMng.ImportExportBusiness.PageContents;
using GALREVAN.WidgetMng.Models.PagesModels;
using Hangfire;

namespace GALREVAN.WidgetMng.Apis.Controllers
{
	[ApiVersion("1.0")]
	[Route("v{api-version:apiVersion}/page-content")]
	[Route("api/v{api-version:apiVersion}/page-content")]
	[ApiController]
	public class PageContentImportExportController : JobBaseController
	{
		private readonly IHostEnvironment _hostEnvironment;
		private readonly IPageContentImportExportService _pageContentImportExportService;
		/// <summary>
		/// Prefix of export file names.
		/// </summary>
		private readonly string ObjectName = "pagecontents";

		public PageContentImportExportController(
			IHostEnvironment hostEnvironment,
			IPageContentImportExportService pageContentImportExportService,
			IHttpRequestHelper httpRequestHelper,
			ILogger<PageContentImportExportController> logger) : base(hostEnvironment, httpRequestHelper, logger)
		{
			_hostEnvironment = hostEnvironment;
			_pageContentImportExportService = pageContentImportExportService;
		}

        /// <summary>
        /// Export page content to a JSON file.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST page-content/export-json?force=[false/true]
        ///     { 
        ///         // null
        ///     }
        /// </remarks>
        /// <returns></returns>
        [HttpPost("export-json")]
		[ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
		public async Task<IActionResult> ExportPageContentJson([FromQuery] bool force, [FromBody] PageContentQueryModel queryModel)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				// The caller's application id overrides the user's own when it is supplied.
				var appId = applicationId ?? user.ApplicationId;
				// One name per local day, for example pagecontents_20220927.json; a second export
				// that day targets the same file.
				var date = DateTime.Now.ToString("yyyyMMdd");
				var fileName = $"{ObjectName}_{date}.json";
				var res = BuildJobResponseExport(appId, "ExportJsonPageContent", fileName, force);
				// Hangfire serializes appId, the path, fileName and queryModel when the job is
				// enqueued.
				var jobId = BackgroundJob.Enqueue(() => _pageContentImportExportService.ExportJsonPageContent(appId, res.FilePath, fileName, queryModel));
				res.JobId = jobId;
				res.Message = $"Process queued.";
				return res;
			});
		}

        /// <summary>
        /// Import page content from a JSON file.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST page-content/import-json
        ///     {
        ///         "file": [file]
        ///     }
        /// </remarks>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("import-json")]
		[ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
		public async Task<IActionResult> ImportPageContentJson([FromForm] PageContentJsonImportRequestModel model)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var appId = applicationId ?? user.ApplicationId;
				// The job reads the stored file by path, so storing has to finish before Enqueue.
				var res = BuildJobResponseImport(appId, "ImportJsonPageContent", model.File);
				var jobId = BackgroundJob.Enqueue(() => _pageContentImportExportService.ImportJsonPageContent(appId, res.FilePath));
				res.JobId = jobId;
				res.Message = $"Process queued";
				return res;
			});
		}

        /// <summary>
        /// Get job information by its id, or an export by its file name.
        /// </summary>
        /// <remarks>
        ///
        ///     GET page-content/jobs/export/[object_name]_20220927.json
        /// </remarks>
        /// <param name="actionName"></param>
        /// <param name="id">file for export action or job id for import action</param>
        /// <returns></returns>
        [HttpGet("jobs/{actionName}/{id}")]
		[ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
		public async Task<IActionResult> GetJobInfo(string actionName, string id)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var appId = applicationId ?? user.ApplicationId;
				var file = string.Empty;
				//In case of exporting action, id is the export's file name
				if (actionName == "export")
				{
					file = id;
				}
				return BuildJobResponse(appId, id, file);
			});
		}

        /// <summary>
        /// Convert page content encrypted JSON file to normal JSON format.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST page-content/decrypt-json
        ///     {
        ///         "file": [file]
        ///     }
        /// </remarks>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("decrypt-json")]
		[ProducesResponseType(typeof(ResponseList<PageContentResponseModel>), StatusCodes.Status200OK)]
		public async Task<IActionResult> DecryptPageContentJson([FromForm] PageContentJsonImportRequestModel model)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var appId = applicationId ?? user.ApplicationId;
				// Decrypted in the request, without a background job.
				var tempFile = SaveFileToDirectory(appId, model.File, "decrypt");
				return await _pageContentImportExportService.DecryptJsonPageContent(tempFile);
			});
		}
	}
}
