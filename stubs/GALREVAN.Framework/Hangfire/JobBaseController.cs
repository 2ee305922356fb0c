// Stand-in for the maker's GALREVAN.Framework.Hangfire.Apis base of the job controllers: it
// resolves the signed-in user and the application, wraps answers, stores uploaded and exported
// files under the content root in Files/{appId}/{folder}/ and reads a job's state from Hangfire.
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using Hangfire;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GALREVAN.Framework.Hangfire.Apis
{
	public abstract class JobBaseController : ControllerBase
	{
		private readonly IHostEnvironment _hostEnvironment;
		private readonly IHttpRequestHelper _httpRequestHelper;
		private readonly ILogger _logger;

		protected JobBaseController(IHostEnvironment hostEnvironment, IHttpRequestHelper httpRequestHelper, ILogger logger)
		{
			_hostEnvironment = hostEnvironment;
			_httpRequestHelper = httpRequestHelper;
			_logger = logger;
		}

		/// <summary>
		/// Runs the function for the signed-in user and the application the caller asks for, if
		/// any: 401 without a user, 200 with the result, 400 with the message of an exception.
		/// </summary>
		protected Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> function)
		{
			return Execute(function, data => new ResponseObject<T> { Data = data });
		}

		/// <summary>
		/// As the other form, for a function whose result is a list.
		/// </summary>
		protected Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<List<T>>> function)
		{
			return Execute(function, data => new ResponseList<T> { Data = data });
		}

		private async Task<IActionResult> Execute<T>(Func<RequestUser, Guid?, Task<T>> function, Func<T, object> wrap)
		{
			var user = _httpRequestHelper.GetUser(Request);
			if (user == null)
			{
				return Unauthorized();
			}
			try
			{
				return Ok(wrap(await function(user, _httpRequestHelper.GetApplicationId(Request))));
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "{Method} {Path} failed", Request.Method, Request.Path);
				return BadRequest(new ResponseObject<T> { Message = ex.Message });
			}
		}

		/// <summary>
		/// Saves the upload in Files/{appId}/{folder}/ under a new name and returns its full path.
		/// </summary>
		protected string SaveFileToDirectory(Guid appId, IFormFile file, string folder)
		{
			var directory = FilesDirectory(appId, folder);
			Directory.CreateDirectory(directory);
			var path = Path.Combine(directory, $"{Guid.NewGuid():N}_{Path.GetFileName(file.FileName)}");
			using (var stream = System.IO.File.Create(path))
			{
				file.CopyTo(stream);
			}
			return path;
		}

		protected JobResponse BuildJobResponseImport(Guid appId, string jobName, IFormFile file)
		{
			return new JobResponse { JobName = jobName, FilePath = SaveFileToDirectory(appId, file, "import") };
		}

		/// <summary>
		/// Names the export file; one that is there already is deleted with force, else refused.
		/// </summary>
		protected JobResponse BuildJobResponseExport(Guid appId, string jobName, string fileName, bool force)
		{
			var path = Path.Combine(FilesDirectory(appId, "export"), fileName);
			if (System.IO.File.Exists(path))
			{
				if (!force)
				{
					throw new InvalidOperationException($"The file {fileName} exists already; export with force=true to write it anew.");
				}
				System.IO.File.Delete(path);
			}
			return new JobResponse { JobName = jobName, FilePath = path };
		}

		/// <summary>
		/// With a file, says whether that export file is there yet; else the state of the job id.
		/// </summary>
		protected JobResponse BuildJobResponse(Guid appId, string id, string file)
		{
			if (!string.IsNullOrEmpty(file))
			{
				var path = Path.Combine(FilesDirectory(appId, "export"), file);
				return new JobResponse { FilePath = path, State = System.IO.File.Exists(path) ? "Exists" : "NotFound" };
			}
			using var connection = JobStorage.Current.GetConnection();
			var job = connection.GetJobData(id) ?? throw new ArgumentException($"The job {id} was not found.");
			return new JobResponse { JobId = id, JobName = job.Job?.Method.Name, State = job.State };
		}

		private string FilesDirectory(Guid appId, string folder)
		{
			return Path.Combine(_hostEnvironment.ContentRootPath, "Files", appId.ToString(), folder);
		}
	}
}
