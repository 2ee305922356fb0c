/*
 * Drives the import/export API end to end on ApiFactory's host, encrypting items here the way
 * ExportAsync writes them and polling each background job until it has run. Import encrypts,
 * uploads and waits for the job's Succeeded state. Export followed by ExportedItems waits for the
 * export file to exist, sends it to decrypt-json and sorts the result. A fresh user Guid per test
 * keeps the tests apart while they share one factory and database. Items are string dictionaries,
 * so one set of helpers serves every item type, with the body key naming the text field.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GALREVAN.WidgetMng.Apis.Tests
{
	/// <summary>
	/// The import/export jobs through the HTTP API; each test works in applications of its own.
	/// </summary>
	public class ImportExportApiTests : IClassFixture<ApiFactory>
	{
		private readonly ApiFactory _factory;

		public ImportExportApiTests(ApiFactory factory)
		{
			_factory = factory;
		}

		[Theory]
		[InlineData("layouts", "content")]
		[InlineData("module-definitions", "definition")]
		[InlineData("page-content", "content")]
		[InlineData("page-content-template", "content")]
		[InlineData("portal/navigations", "url")]
		public async Task ImportedItems_AreExportedAndDecrypted(string route, string body)
		{
			var client = Client(Guid.NewGuid());
			var items = new[] { Item("first", body), Item("second", body) };
			await Import(client, route, items);
			var export = await Data(await Export(client, route));
			// This holds only if decrypt-json returns exactly id, name and the body field as
			// strings; ApplicationId is JsonIgnore, so it adds no key.
			Assert.Equal(Sorted(items), await ExportedItems(client, route, export));
			// An export is looked up by its own file name, also on a later day than it was written.
			var path = export.GetProperty("filePath").GetString();
			var earlierName = $"{Path.GetFileName(path).Split('_')[0]}_20000101.json";
			// Moving the file inside the same export folder keeps it where the lookup searches, so
			// only its name changes.
			File.Move(path, Path.Combine(Path.GetDirectoryName(path), earlierName));
			Assert.Equal("Exists", (await Data(await client.GetAsync($"v1/{route}/jobs/export/{earlierName}"))).GetProperty("state").GetString());
		}

		[Fact]
		public async Task Requests_WithoutUserOrFile_AreRefused()
		{
			// This client has no user header, unlike those made by Client.
			Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().GetAsync("v1/layouts/jobs/export/today")).StatusCode);
			var noFile = await Client(Guid.NewGuid()).PostAsync("v1/layouts/import-json", new MultipartFormDataContent());
			// This client is signed in, so the 400 comes from the form lacking a file part.
			Assert.Equal(HttpStatusCode.BadRequest, noFile.StatusCode);
		}

		[Fact]
		public async Task ApplicationHeader_WinsOverTheUsersOwnApplication()
		{
			var user = Guid.NewGuid();
			// Same user, but X-Application-Id names a second application for this client.
			var other = Client(user, Guid.NewGuid());
			var otherItems = new[] { Item("other") };
			await Import(Client(user), "layouts", new[] { Item("own") });
			await Import(other, "layouts", otherItems);
			// Only the other application's item comes back, so both import and export followed the
			// header.
			Assert.Equal(Sorted(otherItems), await ExportedItems(other, "layouts", await Data(await Export(other, "layouts"))));
		}

		[Fact]
		public async Task ExportingAgainTheSameDay_NeedsForce()
		{
			var client = Client(Guid.NewGuid());
			var first = Item("first");
			var second = Item("second");
			await Import(client, "layouts", new[] { first });
			var export = await Data(await Export(client, "layouts"));
			Assert.Equal(Sorted(new[] { first }), await ExportedItems(client, "layouts", export));
			await Import(client, "layouts", new[] { second });
			// The first export's file is still there, so without force this export is refused.
			Assert.Equal(HttpStatusCode.BadRequest, (await Export(client, "layouts")).StatusCode);
			// The refused export left the earlier file as it was.
			Assert.Equal(Sorted(new[] { first }), await ExportedItems(client, "layouts", export));
			Assert.Equal(Sorted(new[] { first, second }), await ExportedItems(client, "layouts", await Data(await Export(client, "layouts", force: true))));
		}

		[Fact]
		public async Task ExportWithIds_WritesJustThoseItems()
		{
			var client = Client(Guid.NewGuid());
			var items = new[] { Item("kept"), Item("left out") };
			await Import(client, "layouts", items);
			// The body {"ids":[id of kept]} fills Ids, so ExportAsync filters to that one Id.
			var export = await Data(await Export(client, "layouts", $"{{\"ids\":[\"{items[0]["id"]}\"]}}"));
			Assert.Equal(Sorted(new[] { items[0] }), await ExportedItems(client, "layouts", export));
		}

		[Fact]
		public async Task ImportingKnownItems_UpdatesThem()
		{
			var client = Client(Guid.NewGuid());
			var item = Item("old");
			await Import(client, "layouts", new[] { item });
			item["name"] = "new";
			// Same id again, so FindAsync finds the stored row and SetValues overwrites its name
			// instead of adding a second row.
			await Import(client, "layouts", new[] { item });
			Assert.Equal(Sorted(new[] { item }), await ExportedItems(client, "layouts", await Data(await Export(client, "layouts"))));
		}

		[Fact]
		public async Task ForeignFileAndUnknownJob_AnswerBadRequest()
		{
			var client = Client(Guid.NewGuid());
			// This is valid base64 that was never encrypted under the tests' key, so decrypting it
			// must fail.
			var foreignFile = Encoding.ASCII.GetBytes(Convert.ToBase64String(new byte[64]));
			Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync("v1/layouts/decrypt-json", Upload(foreignFile))).StatusCode);
			Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("v1/layouts/jobs/import/unknown")).StatusCode);
		}

		private HttpClient Client(Guid user, Guid? application = null)
		{
			var client = _factory.CreateClient();
			// The signed-in user, whose own application is used unless X-Application-Id is set.
			client.DefaultRequestHeaders.Add("X-User-Application-Id", user.ToString());
			if (application != null)
			{
				client.DefaultRequestHeaders.Add("X-Application-Id", application.ToString());
			}
			return client;
		}

		private static Dictionary<string, string> Item(string name, string body = "content")
		{
			// For example, Item("first", "url") gives id as a new Guid, name "first" and url
			// "first url".
			return new Dictionary<string, string> { ["id"] = Guid.NewGuid().ToString(), ["name"] = name, [body] = $"{name} {body}" };
		}

		private static List<Dictionary<string, string>> Sorted(IEnumerable<Dictionary<string, string>> items)
		{
			// Sorting by id makes the comparisons independent of the order the database returns
			// rows in.
			return items.OrderBy(item => item["id"]).ToList();
		}

		private static MultipartFormDataContent Upload(byte[] file)
		{
			return new MultipartFormDataContent { { new ByteArrayContent(file), "file", "items.json" } };
		}

		/// <summary>
		/// A file as the README describes it: base64 of the IV and the AES-CBC ciphertext.
		/// </summary>
		private static byte[] Encrypt(object items)
		{
			using var aes = Aes.Create();
			aes.Key = Convert.FromHexString(ApiFactory.Key);
			// Default options keep the lowercase keys; the import reads them with web options,
			// which match names case-insensitively.
			var cipherText = aes.EncryptCbc(JsonSerializer.SerializeToUtf8Bytes(items), aes.IV);
			// The IV comes first and then the ciphertext, which DecryptAsync splits at the 16-byte
			// AES block size.
			return Encoding.ASCII.GetBytes(Convert.ToBase64String([.. aes.IV, .. cipherText]));
		}

		private static async Task<JsonElement> Data(HttpResponseMessage response)
		{
			// Checking for 200 first stops a failed call here, before data is read.
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("data");
		}

		private static async Task<JsonElement> WaitFor(HttpClient client, string url, string state)
		{
			// Up to 100 polls, 100 ms apart (about ten seconds), before giving up.
			for (var attempt = 0; attempt < 100; attempt++)
			{
				var job = await Data(await client.GetAsync(url));
				if (job.GetProperty("state").GetString() == state)
				{
					return job;
				}
				await Task.Delay(100);
			}
			throw new TimeoutException($"{url} did not reach the state {state}.");
		}

		private static async Task Import(HttpClient client, string route, object items)
		{
			var job = await Data(await client.PostAsync($"v1/{route}/import-json", Upload(Encrypt(items))));
			// A JsonElement string prints without quotes, so jobId drops straight into the URL.
			await WaitFor(client, $"v1/{route}/jobs/import/{job.GetProperty("jobId")}", "Succeeded");
		}

		private static Task<HttpResponseMessage> Export(HttpClient client, string route, string query = "", bool force = false)
		{
			// force prints as True or False in the query string.
			return client.PostAsync($"v1/{route}/export-json?force={force}", new StringContent(query, Encoding.UTF8, "application/json"));
		}

		/// <summary>
		/// Waits for the file of an accepted export and answers its items as decrypt-json reads them.
		/// </summary>
		private static async Task<List<Dictionary<string, string>>> ExportedItems(HttpClient client, string route, JsonElement export)
		{
			var fileName = Path.GetFileName(export.GetProperty("filePath").GetString());
			var file = await WaitFor(client, $"v1/{route}/jobs/export/{fileName}", "Exists");
			// The file is read straight from disk, because the host's content root is the
			// factory's temporary folder.
			var items = await Data(await client.PostAsync($"v1/{route}/decrypt-json", Upload(File.ReadAllBytes(file.GetProperty("filePath").GetString()))));
			return Sorted(items.Deserialize<List<Dictionary<string, string>>>());
		}
	}
}
