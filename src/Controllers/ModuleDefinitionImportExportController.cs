using Hangfire;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Hangfire;
using GALREVAN.Framework.Hangfire.Apis;
using GALREVAN.WidgetMng.Apis.Models;
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.ImportExportBusiness.ModuleDefinitions;
using GALREVAN.WidgetMng.Models;

namespace GALREVAN.WidgetMng.Apis.Controllers
{
	[ApiVersion("1.0")]
	[Route("v{api-version:apiVersion}/module-definitions")]
	[Route("api/v{api-version:apiVersion}/module-definitions")]
	[ApiController]
	public class ModuleDefinitionImportExportController : JobBaseController
	{
		private readonly IHostEnvironment _hostEnvironment;
		private readonly IModuleDefinitionImportExportService _moduleDefinitionImportExportService;
		/// <summary>
		/// Prefix of export file names.
		/// </summary>
		private readonly string ObjectName = "moduledefinition";

		public ModuleDefinitionImportExportController(
			IHostEnvironment hostEnvironment,
			IModuleDefinitionImportExportService moduleDefinitionImportExportService,
			ILogger<ModuleDefinitionImportExportController> logger,
			IHttpRequestHelper httpRequestHelper
			) : base(hostEnvironment, httpRequestHelper, logger)
		{
			_hostEnvironment = hostEnvironment;
			_moduleDefinitionImportExportService = moduleDefinitionImportExportService;
		}

        /// <summary>
        /// Import module definitions from a JSON file.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST module-definitions/import-json
        ///     {
        ///         "file": [file]
        ///     }
        /// </remarks>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("import-json")]
		[ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
		public async Task<IActionResult> ImportModuleDefinitionJson([FromForm] ModuleDefinitionJsonImportRequestModel model)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var appId = applicationId ?? user.ApplicationId;
				// The upload is stored first so the queued job can find it by path alone.
				var res = BuildJobResponseImport(appId, "ImportJsonModuleDefinitions", model.File);
				// The job arguments are serialized by Hangfire and may run on another worker after
				// this request ends.
				var jobId = BackgroundJob.Enqueue(() => _moduleDefinitionImportExportService.ImportJsonModuleDefinitions(appId, res.FilePath));
				res.JobId = jobId;
				res.Message = $"Process queued.";
				return res;
			});
		}

        /// <summary>
        /// Export module definitions to a JSON file.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST module-definitions/export-json?force=[false/true]
        ///     { 
        ///         // null
        ///     }
        /// </remarks>
        /// <returns></returns>
        [HttpPost("export-json")]
		[ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK) ]
		public async Task<IActionResult> ExportModuleDefinitionJson([FromQuery] bool force, [FromBody] ModuleDefinitionQueryModel queryModel)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var appId = applicationId ?? user.ApplicationId;
				// With a date only name, repeated exports on one day reuse
				// moduledefinition_yyyyMMdd.json; force is handed to BuildJobResponseExport with
				// it.
				var date = DateTime.Now.ToString("yyyyMMdd");
				var fileName = $"{ObjectName}_{date}.json";
				var res = BuildJobResponseExport(appId, "ExportJsonModuleDefinitions", fileName, force);
				// queryModel is stored with the job, so its properties must serialize.
				var jobId = BackgroundJob.Enqueue(() => _moduleDefinitionImportExportService.ExportJsonModuleDefinitions(appId, res.FilePath, fileName, queryModel));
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
        ///     GET module-definitions/jobs/export/[object_name]_20220927.json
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
        /// Convert ModuleDefinition encrypted JSON file to normal JSON format.
        /// </summary>
        /// <remarks>
        /// Sample Request:
        ///
        ///     POST module-definitions/decrypt-json
        ///     {
        ///         "file": [file]
        ///     }
        /// </remarks>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("decrypt-json")]
		[ProducesResponseType(typeof(ResponseList<ModuleDefinitionEntity>), StatusCodes.Status200OK)]
		public async Task<IActionResult> DecryptModuleDefinitionJson([FromForm] ModuleDefinitionJsonImportRequestModel model)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var appId = applicationId ?? user.ApplicationId;
				// Decryption happens in the request itself, and its result is the response body.
				var tempFile = SaveFileToDirectory(appId, model.File, "decrypt");
				return await _moduleDefinitionImportExportService.DecryptJsonModuleDefinitions(tempFile);
			});
		}

	}
}
