/*
 * Exposes HTTP endpoints under portal/navigations that export and import portal navigations as
 * JSON through Hangfire background jobs, report on a job by id, and decrypt an uploaded JSON file
 * synchronously. Each action runs inside ExecuteFunction from JobBaseController and resolves the
 * application id from the route-level value or, when that is null, from the caller's
 * ApplicationId. Import and export both build a JobResponse through a base helper, enqueue the
 * service method with the path it yields, and then fill in the returned job id and a queued
 * message. The same job id is what GetJobInfo receives later.
 */
using Hangfire;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Hangfire;
using GALREVAN.Framework.Hangfire.Apis;
using GALREVAN.WidgetMng.Apis.Models;
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.ImportExportBusiness;
using GALREVAN.WidgetMng.Models.Navigation;
using Microsoft.Extensions.Logging;

namespace GALREVAN.WidgetMng.Apis.Controllers
{
    /// <summary>
    /// Two routes, one prefixed with "api/", map to this one controller.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/portal/navigations")]
    [Route("api/v{api-version:apiVersion}/portal/navigations")]
    [ApiController]
    public class PortalNavigationImportExportController : JobBaseController
    {
        private readonly IHostEnvironment _hostEnvironment;
        /// <summary>
        /// Hangfire keeps only the method named through this field and its argument values; at run
        /// time it creates its own IPortalNavigationImportExportService instance.
        /// </summary>
        private readonly IPortalNavigationImportExportService _navigationImportExportService;
        /// <summary>
        /// Prefix of export file names.
        /// </summary>
        private readonly string ObjectName = "portal-navigations";

        public PortalNavigationImportExportController(IHostEnvironment hostEnvironment, IPortalNavigationImportExportService navigationImportExportService, 
            IHttpRequestHelper httpRequestHelper, ILogger<PortalNavigationImportExportController> logger) : base(hostEnvironment, httpRequestHelper, logger)
        {
            _hostEnvironment = hostEnvironment;
            _navigationImportExportService = navigationImportExportService;
        }

        /// <summary>
        /// Import Json of PortalNavigation
        /// </summary>
        /// <returns>Return queued job information</returns>
        [HttpPost("import-json")]
        [ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> ImportNavigationJson([FromForm] NavigationJsonImportRequestModel model)
        {
            var result = await ExecuteFunction<JobResponse>(async (user, applicationId) =>
            {
                var appId = applicationId ?? user.ApplicationId;
                // BuildJobResponseImport receives the uploaded file and the name of the service
                // method; the FilePath it returns is all the background job gets to find the
                // upload.
                var res = BuildJobResponseImport(appId, nameof(_navigationImportExportService.ImportJsonNavigations), model.File);

                // appId and res.FilePath are evaluated and stored with the job at this point, and
                // the import runs after the response is sent.
                var jobId = BackgroundJob.Enqueue(() => _navigationImportExportService.ImportJsonNavigations(appId, res.FilePath));

                // This Hangfire id is the value a client passes to GetJobInfo as {id}.
                res.JobId = jobId;
                res.Message = "Process queued.";

                return res;
            });

            return result;
        }

        /// <summary>
        /// Export Json of Navigation
        /// </summary>
        /// <returns>Return queued job information</returns>
        [HttpPost("export-json")]
        [ProducesResponseType(typeof(ResponseObject<JobResponse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> ExportNavigationJson([FromQuery] bool force, [FromBody] PortalNavigationQueryModel queryModel)
        {
            var result = await ExecuteFunction<JobResponse>(async (user, applicationId) =>
            {
                var appId = applicationId ?? user.ApplicationId;
                // The local server date makes the name portal-navigations_yyyyMMdd.json, identical
                // for all exports on one local day.
                var date = DateTime.Now.ToString("yyyyMMdd");

                var fileName = $"{ObjectName}_{date}.json";
                // Besides the file name, force goes only to BuildJobResponseExport.
                var res = BuildJobResponseExport(appId, nameof(_navigationImportExportService.ExportJsonNavigations), fileName, force);

                // Hangfire serializes queryModel with the job, so the export runs with the query
                // as it was when queued.
                var jobId = BackgroundJob.Enqueue(() => _navigationImportExportService.ExportJsonNavigations(appId, res.FilePath, fileName, queryModel));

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
                // The comparison is case-sensitive, so only "export" takes id as the export's
                // file name.
                if (actionName == "export")
                {
                    exportFileName = id;
                }

                // On an export lookup, id is passed twice: as the job id and as the export file
                // name.
                return BuildJobResponse(appId, id, exportFileName);
            });

            return result;
        }

        #region Decrypt
        /// <summary>
        /// Get Portal Navigations from Json
        /// </summary>
        [HttpPost("decrypt-json")]
        [ProducesResponseType(typeof(ResponseList<PortalNavigationEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DecryptNavigationJson([FromForm] NavigationJsonImportRequestModel model)
        {
            // Decryption does not queue a job; the file is saved under the "decrypt" argument and
            // the service's navigations are returned within this request.
            var result = await ExecuteFunction(async (user, applicationId) =>
            {
                var appId = applicationId ?? user.ApplicationId;
                var filePath = SaveFileToDirectory(appId, model.File, "decrypt");
                return await _navigationImportExportService.DecryptJsonNavigations(filePath);
            });

            return result;
        }
        #endregion
    }
}
