// Stand-in for the maker's GALREVAN.Framework.Hangfire job answer: what a queued or looked-up
// background job is, where its file lies and what state it is in.
namespace GALREVAN.Framework.Hangfire
{
	public class JobResponse
	{
		public string JobId { get; set; }
		public string JobName { get; set; }
		public string FilePath { get; set; }
		public string State { get; set; }
		public string Message { get; set; }
	}
}
