using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Hangfire;
using GALREVAN.Framework.Hangfire.Apis;
using GALREVAN.Framework.ApiUtils.Extensions;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.WidgetMng.ImportExportBusiness;
using GALREVAN.WidgetMng.Models;
using Hangfire;
using Microsoft.Extensions.Logging;
using GALREVAN.WidgetMng.Apis.Models;

namespace GALREVAN.WidgetMng.Apis.Controllers
{
	[ApiVersion("1.0")]
	[Route("v{api-version:apiVersion}/layouts")]
	[Route("api/v{api-version:apiVersion}/layouts")]
	[ApiController]
	public class LayoutImportExportController : JobBaseController
	{
		private readonly IHostEnvironment _hostEnvironment;
		private readonly ILayoutImportExportService _layoutImportExportService;

		public LayoutImportExportController(
			IHostEnvironment hostEnvironment,
			ILayoutImportExportService layoutImportExportService,
			IHttpRequestHelper httpRequestHelper,
			ILogger<LayoutImportExportController> logger) : base(hostEnvironment, httpRequestHelper, logger)
		{
			_hostEnvironment = hostEnvironment;
			_layoutImportExportService = layoutImportExportService;
		}

        /// <summary>
        /// Import layouts from a JSON file.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST layouts/import-json
        ///     {
        ///         "file": [file]
        ///     }
        /// </remarks>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("import-json")]
		[ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
		public async Task<IActionResult> ImportLayoutJson([FromForm] LayoutJsonImportRequestModel model)
		{
			// An application id passed in by the caller takes precedence over the user's own;
			// every endpoint here resolves it the same way.
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var appId = applicationId ?? user.ApplicationId;
				// The upload is stored before enqueueing, because the background job receives only
				// the stored path, never the upload stream.
				var res = BuildJobResponseImport(appId, "ImportJsonLayouts", model.File);
				// Hangfire serializes the arguments, so appId and the path must be plain values
				// that are still valid when the job runs, possibly later or on another server.
				var jobId = BackgroundJob.Enqueue(() => _layoutImportExportService.ImportJsonLayouts(appId, res.FilePath));
				res.JobId = jobId;
				res.Message = $"Process queued.";
				return res;
			});
		}

        /// <summary>
        /// Export layouts to a JSON file.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST layouts/export-json?force=[false/true]
        ///     { 
        ///         // null
        ///     }
        /// </remarks>
        /// <returns></returns>
        [HttpPost("export-json")]
		[ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
		public async Task<IActionResult> ExportLayoutJson([FromQuery] bool force, [FromBody] LayoutQueryModel queryModel)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var appId = applicationId ?? user.ApplicationId;
				// The name carries only the local date, so every export on one day shares a file
				// name, for example layouts_20220927.json; force is passed along with it.
				var date = DateTime.Now.ToString("yyyyMMdd");
				var fileName = $"layouts_{date}.json";
				var res = BuildJobResponseExport(appId, "ExportJsonLayouts", fileName, force);
				// queryModel is serialized into the job, so it needs to round-trip through
				// Hangfire's serializer.
				var jobId = BackgroundJob.Enqueue(() => _layoutImportExportService.ExportJsonLayouts(appId, res.FilePath, fileName, queryModel));
				res.JobId = jobId;
				res.Message = $"Process queued.";
				return res;
			});
		}

        /// <summary>
        /// Get job information by its id, or an export by its file name.
        /// </summary>
        /// <remarks>
        ///
        ///     GET layouts/jobs/export/layouts_20220927.json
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
				// For any action other than "export" the file stays empty and id alone identifies
				// the job.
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
        /// Convert layout encrypted JSON file to normal JSON format.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST layouts/decrypt-json
        ///     {
        ///         "file": [file]
        ///     }
        /// </remarks>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("decrypt-json")]
        [ProducesResponseType(typeof(ResponseList<LayoutResponseModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DecryptLayoutJson([FromForm] LayoutJsonImportRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var appId = applicationId ?? user.ApplicationId;
                // The "decrypt" argument marks the upload as a decryption input; decryption runs
                // in the request and returns its result directly instead of queueing a job.
                var tempFile = SaveFileToDirectory(appId, model.File, "decrypt");
                return await _layoutImportExportService.DecryptJsonLayouts(tempFile);
            });
        }
    }
}
