using System.Security.Cryptography;
using System.Text.Json;
using GALREVAN.WidgetMng.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
	/// <summary>
	/// What the import/export services share. A file holds the items' JSON list, encrypted with AES
	/// (CBC, PKCS7) under the hex key of the setting ImportExport:EncryptionKey, the random IV
	/// written before the ciphertext, the whole as base64 text.
	/// </summary>
	public abstract class JsonImportExportService<TEntity> where TEntity : ApplicationItemEntity
	{
		private readonly WidgetMngDbContext _dbContext;
		private readonly byte[] _key;

		protected JsonImportExportService(WidgetMngDbContext dbContext, IConfiguration configuration)
		{
			_dbContext = dbContext;
			_key = Convert.FromHexString(configuration["ImportExport:EncryptionKey"]);
		}

		/// <summary>
		/// Writes the application's items, or just those with the given ids, to the file.
		/// </summary>
		protected async Task ExportAsync(Guid appId, string filePath, List<Guid> ids)
		{
			var query = _dbContext.Set<TEntity>().Where(e => e.ApplicationId == appId);
			if (ids?.Count > 0)
			{
				query = query.Where(e => ids.Contains(e.Id));
			}
			var json = JsonSerializer.SerializeToUtf8Bytes(await query.ToListAsync(), JsonSerializerOptions.Web);
			using var aes = Aes.Create();
			aes.Key = _key;
			var cipherText = aes.EncryptCbc(json, aes.IV);
			Directory.CreateDirectory(Path.GetDirectoryName(filePath));
			// Written aside and moved in whole, so the file is there only once it is complete.
			await File.WriteAllTextAsync(filePath + ".part", Convert.ToBase64String([.. aes.IV, .. cipherText]));
			File.Move(filePath + ".part", filePath, true);
		}

		/// <summary>
		/// Stores the file's items under the application: an item whose Id the application has
		/// already is updated, the others are added.
		/// </summary>
		protected async Task ImportAsync(Guid appId, string filePath)
		{
			var items = _dbContext.Set<TEntity>();
			foreach (var item in await DecryptAsync<TEntity>(filePath))
			{
				item.ApplicationId = appId;
				var stored = await items.FindAsync(appId, item.Id);
				if (stored == null)
				{
					items.Add(item);
				}
				else
				{
					_dbContext.Entry(stored).CurrentValues.SetValues(item);
				}
			}
			await _dbContext.SaveChangesAsync();
		}

		protected async Task<List<TItem>> DecryptAsync<TItem>(string filePath)
		{
			var data = Convert.FromBase64String(await File.ReadAllTextAsync(filePath));
			using var aes = Aes.Create();
			aes.Key = _key;
			var json = aes.DecryptCbc(data.AsSpan(aes.BlockSize / 8), data.AsSpan(0, aes.BlockSize / 8));
			return JsonSerializer.Deserialize<List<TItem>>(json, JsonSerializerOptions.Web);
		}
	}
}
