using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;

namespace GALREVAN.WidgetMng.Apis.Tests
{
	/// <summary>
	/// The program as Program.cs joins it, with its database and stored files in a temporary folder
	/// and an encryption key of the tests' own.
	/// </summary>
	public class ApiFactory : WebApplicationFactory<Program>
	{
		public const string Key = "000102030405060708090a0b0c0d0e0f101112131415161718191a1b1c1d1e1f";

		private readonly string _root = Directory.CreateTempSubdirectory("widgetmng-tests").FullName;

		protected override void ConfigureWebHost(IWebHostBuilder builder)
		{
			builder.UseContentRoot(_root);
			builder.UseSetting("ConnectionStrings:WidgetMng", $"Data Source={Path.Combine(_root, "widgetmng.db")}");
			builder.UseSetting("ImportExport:EncryptionKey", Key);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// WebApplicationFactory disposes twice when it is disposed asynchronously.
			if (Directory.Exists(_root))
			{
				SqliteConnection.ClearAllPools();
				Directory.Delete(_root, true);
			}
		}
	}
}
