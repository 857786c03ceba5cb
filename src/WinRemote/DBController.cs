using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace WinRemote
{
	/// <summary>
	/// Keeps the auth token and the two server addresses in an SQLite file in the user's
	/// application-data folder; the table is made on first use.
	/// </summary>
	internal static class DBController
	{
		static string DatabasePath {
			get {
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "PINGOMacRemote", "settings.sqlite");
			}
		}

		static SqliteConnection Open()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
			var connection = new SqliteConnection("Data Source=" + DatabasePath);
			connection.Open();
			var create = connection.CreateCommand();
			create.CommandText = "CREATE TABLE IF NOT EXISTS settings (key TEXT PRIMARY KEY, value TEXT)";
			create.ExecuteNonQuery();
			return connection;
		}

		static string Retrieve(string key)
		{
			using (var connection = Open()) {
				var select = connection.CreateCommand();
				select.CommandText = "SELECT value FROM settings WHERE key = $key";
				select.Parameters.AddWithValue("$key", key);
				return select.ExecuteScalar() as string;
			}
		}

		static void Store(string key, string value)
		{
			using (var connection = Open()) {
				var insert = connection.CreateCommand();
				insert.CommandText = "INSERT OR REPLACE INTO settings (key, value) VALUES ($key, $value)";
				insert.Parameters.AddWithValue("$key", key);
				insert.Parameters.AddWithValue("$value", (object)value ?? DBNull.Value);
				insert.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Null when no token is stored.
		/// </summary>
		public static string RetrieveAuthToken()
		{
			return Retrieve("auth_token");
		}

		public static void StoreAuthToken(string token)
		{
			Store("auth_token", token);
		}

		/// <summary>
		/// "" when none is stored, which stands for the default address.
		/// </summary>
		public static string RetrieveBaseUrl()
		{
			return Retrieve("base_url") ?? "";
		}

		public static string RetrieveBaseSocketUrl()
		{
			return Retrieve("base_socket_url") ?? "";
		}

		public static void StoreUrls(string baseUrl, string socketUrl)
		{
			Store("base_url", baseUrl);
			Store("base_socket_url", socketUrl);
		}
	}
}
