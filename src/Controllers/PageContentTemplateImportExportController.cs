/*
 * Exposes HTTP endpoints that move page content templates in and out as JSON, handing import and
 * export to Hangfire background jobs, reporting on those jobs, and decrypting an uploaded JSON
 * file within the request. Every action runs inside ExecuteFunction from JobBaseController, which
 * supplies the caller and an optional application id; a null id falls back to the caller's
 * ApplicationId. Import and export first build a JobResponse, enqueue the service call with values
 * taken from it, then stamp the Hangfire job id and a queued message on it. GetJobInfo passes that
 * job id back to the base helper.
 */
using Hangfire;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Hangfire;
using GALREVAN.Framework.Hangfire.Apis;
using GALREVAN.WidgetMng.Apis.Models;
using GALREVAN.WidgetMng.ImportExportBusiness.PageContentTemplates;
using GALREVAN.WidgetMng.Models.PagesModels;

namespace GALREVAN.WidgetMng.Apis.Controllers
{
    /// <summary>
    /// Both route prefixes, with and without "api/", reach the same actions.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/page-content-template")]
    [Route("api/v{api-version:apiVersion}/page-content-template")]
    [ApiController]
    public class PageContentTemplateImportExportController : JobBaseController
    {
        private readonly IHostEnvironment _hostEnvironment;
        /// <summary>
        /// The enqueue lambdas use this field only inside an expression; Hangfire records the
        /// interface method and its arguments and activates its own service instance when the job
        /// runs.
        /// </summary>
        private readonly IPageContentTemplateImportExportService _pageContentTemplateImportExportService;
        /// <summary>
        /// Prefix of export file names.
        /// </summary>
        private readonly string ObjectName = "pagecontenttemplate";

        public PageContentTemplateImportExportController(IHostEnvironment hostEnvironment, IPageContentTemplateImportExportService pageContentTemplateImportExportService, 
            IHttpRequestHelper httpRequestHelper, ILogger<PageContentTemplateImportExportController> logger) : base(hostEnvironment, httpRequestHelper, logger)
        {
            _hostEnvironment = hostEnvironment;
            _pageContentTemplateImportExportService = pageContentTemplateImportExportService;
        }

        /// <summary>
        /// Import Json of PageContentTemplate
        /// </summary>
        /// <returns>Return queued job information</returns>
        [HttpPost("import-json")]
        [ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> ImportPageContentTemplateJson([FromForm] PageContentTemplateRequestModel model)
        {
            var result = await ExecuteFunction<JobResponse>(async (user, applicationId) =>
            {
                var appId = applicationId ?? user.ApplicationId;
                // The service method's name and the uploaded form file go to
                // BuildJobResponseImport, and its FilePath is the only link between the upload and
                // the job, which gets a path rather than the file.
                var res = BuildJobResponseImport(appId, nameof(_pageContentTemplateImportExportService.ImportJsonPageContentTemplate), model.File);

                // Hangfire evaluates appId and res.FilePath now and stores them with the job, so
                // the import runs after this request has returned.
                var jobId = BackgroundJob.Enqueue(() => _pageContentTemplateImportExportService.ImportJsonPageContentTemplate(appId, res.FilePath));

                // The id Enqueue returns is what a caller later sends as {id} to GetJobInfo.
                res.JobId = jobId;
                res.Message = "Process queued.";

                return res;
            });

            return result;
        }

        /// <summary>
        /// Export Json of PageContentTemplate
        /// </summary>
        /// <returns>Return queued job information</returns>
        [HttpPost("export-json")]
        [ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> ExportPageContentTemplateJson([FromQuery] bool force, [FromBody] PageContentTemplateQueryModel queryModel)
        {
            var result = await ExecuteFunction<JobResponse>(async (user, applicationId) =>
            {
                var appId = applicationId ?? user.ApplicationId;
                // DateTime.Now is the server's local date, so every export made on the same local
                // day gets the same pagecontenttemplate_yyyyMMdd.json name.
                var date = DateTime.Now.ToString("yyyyMMdd");

                var fileName = $"{ObjectName}_{date}.json";
                // force is handed to BuildJobResponseExport together with that name and is used
                // nowhere else here.
                var res = BuildJobResponseExport(appId, nameof(_pageContentTemplateImportExportService.ExportJsonPageContentTemplate), fileName, force);

                // queryModel is serialized into the job with the other arguments, so the export
                // uses its contents as they stood at enqueue time.
                var jobId = BackgroundJob.Enqueue(() => _pageContentTemplateImportExportService.ExportJsonPageContentTemplate(appId, res.FilePath, fileName, queryModel));

                res.JobId = jobId;
                res.Message = "Process queued.";

                return res;
            });

            return result;
        }

        /// <summary>
        /// Get Job information (Import, Export)
        /// </summary>
        /// <param name="actionName">Import | Export</param>
        [HttpGet("jobs/{actionName}/{id}")]
        [ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetJobInfo(string actionName, string id)
        {
            var result = await ExecuteFunction<JobResponse>(async (user, applicationId) =>
            {
                var appId = applicationId ?? user.ApplicationId;

                var exportFileName = string.Empty;
                // Only the lowercase "export" takes id as the export's file name; "Export" or
                // "import" leaves it empty.
                if (actionName == "export")
                {
                    exportFileName = id;
                }

                // For an export, id serves both as the job key and as the file name.
                return BuildJobResponse(appId, id, exportFileName);
            });

            return result;
        }

        #region Decrypt
        /// <summary>
        /// Get Page Content Templates from Json
        /// </summary>
        [HttpPost("decrypt-json")]
        [ProducesResponseType(typeof(ResponseList<PageContentTemplateResponseModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DecryptPageContentTemplateJson([FromForm] PageContentTemplateRequestModel model)
        {
            // Unlike import and export, decryption runs inside the request: the upload is saved
            // with "decrypt" as the third argument and the service's result is returned directly,
            // its type inferred by ExecuteFunction.
            var result = await ExecuteFunction(async (user, applicationId) =>
            {
                var appId = applicationId ?? user.ApplicationId;
                var filePath = SaveFileToDirectory(appId, model.File, "decrypt");
                return await _pageContentTemplateImportExportService.DecryptJsonPageContentTemplate(filePath);
            });

            return result;
        }
        #endregion
    }
}
