/*
 * Stores rows in a local SQLite file under persistentDataPath, which holds only the u_request
 * table. DBSelect, DBInsert, DBUpdate and DBDelete each hand a lambda to Execute. Execute opens a
 * fresh connection, creates any missing table, runs the lambda, and on a SqliteException logs it
 * and returns false. Statements are built from a condition object: Quote double-quotes table and
 * column names, and every value is bound as an @pN parameter. Encrypt, Decrypt and
 * ConvertToUnixTimestamp are separate helpers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;

/// <summary>
/// 端末内のデータベース(SQLite)へのアクセス
/// 送信待ちの通信(u_request)を persistentDataPath のデータベースファイルに保存する
/// </summary>
public class DBAccessUtility : MonoBehaviour
{
	private const string DBFileName = "local_data.db";

	/// <summary>呼び出し側が使うテーブル</summary>
	private static readonly string[] CreateTableSql = {
		"CREATE TABLE IF NOT EXISTS u_request (u_request_id INTEGER PRIMARY KEY AUTOINCREMENT, hash_value TEXT, request_key TEXT, request_flag INTEGER, timestamp INTEGER)",
	};

	/// <summary>
	/// テーブル名と条件（カラム名と値。値が " IN ( 1,2 ) " の形ならその一覧のどれか）
	/// </summary>
	public class BaseCondition
	{
		public string TableName;
		public Dictionary<string, string> Condition = new Dictionary<string, string>();
	}

	/// <summary>検索（Resultに行ごとの全カラムの値が入る）</summary>
	public class SelectCondition : BaseCondition
	{
		public List<string[]> Result = new List<string[]>();
	}

	/// <summary>追加（Conditionが追加する行のカラムと値）</summary>
	public class InsertCondition : BaseCondition
	{
	}

	/// <summary>更新（UpdateValueのカラムを、Conditionに合う行で更新）</summary>
	public class UpdateCondition : BaseCondition
	{
		public Dictionary<string, string> UpdateValue = new Dictionary<string, string>();
	}

	/// <summary>削除</summary>
	public class DeleteCondition : BaseCondition
	{
	}

	public bool DBSelect(SelectCondition query)
	{
		// Result is replaced on each call; if reading fails part-way, the rows read so far stay in
		// it.
		query.Result = new List<string[]>();
		return Execute(command => {
			command.CommandText = "SELECT * FROM " + Quote(query.TableName) + Where(command, query.Condition);
			using (SqliteDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					string[] row = new string[reader.FieldCount];
					for (int i = 0; i < row.Length; i++) {
						row[i] = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i));
					}
					query.Result.Add(row);
				}
			}
		});
	}

	public void DBInsert(InsertCondition query)
	{
		// The bool from Execute is dropped, so a failed insert is only logged.
		Execute(command => {
			List<string> columns = new List<string>();
			List<string> values = new List<string>();
			foreach (KeyValuePair<string, string> pair in query.Condition) {
				columns.Add(Quote(pair.Key));
				values.Add(AddParameter(command, pair.Value));
			}
			command.CommandText = "INSERT INTO " + Quote(query.TableName) + " (" + string.Join(", ", columns.ToArray()) + ") VALUES (" + string.Join(", ", values.ToArray()) + ")";
			command.ExecuteNonQuery();
		});
	}

	public bool DBUpdate(UpdateCondition query)
	{
		return Execute(command => {
			List<string> sets = new List<string>();
			foreach (KeyValuePair<string, string> pair in query.UpdateValue) {
				sets.Add(Quote(pair.Key) + " = " + AddParameter(command, pair.Value));
			}
			// SET parameters are added before Where's, so the numbering carries on: one SET and
			// one condition bind @p0 and @p1.
			command.CommandText = "UPDATE " + Quote(query.TableName) + " SET " + string.Join(", ", sets.ToArray()) + Where(command, query.Condition);
			command.ExecuteNonQuery();
		});
	}

	public void DBDelete(DeleteCondition query)
	{
		Execute(command => {
			// An empty Condition adds no WHERE, which deletes every row of the table.
			command.CommandText = "DELETE FROM " + Quote(query.TableName) + Where(command, query.Condition);
			command.ExecuteNonQuery();
		});
	}

	/// <summary>
	/// date の addSeconds 秒後のUnix時間（秒）
	/// </summary>
	public string ConvertToUnixTimestamp(DateTime date, int addSeconds)
	{
		// DateTimeOffset applies the local offset to a Local or Unspecified date and treats a Utc
		// date as UTC before counting seconds since the Unix epoch.
		return new DateTimeOffset(date.AddSeconds(addSeconds)).ToUnixTimeSeconds().ToString();
	}

	/// <summary>
	/// 暗号化（端末のIDを鍵にしたAES、先頭にIV、BASE64）
	/// </summary>
	public string Encrypt(string text)
	{
		using (Aes aes = CreateAes()) {
			byte[] data = Encoding.UTF8.GetBytes(text);
			// Aes.Create picks a random IV, so equal texts encrypt differently. With PKCS7
			// padding, 5 UTF-8 bytes become 16 bytes of ciphertext; with the 16-byte IV that is 44
			// Base64 characters.
			byte[] encrypted = aes.EncryptCbc(data, aes.IV);
			byte[] result = new byte[aes.IV.Length + encrypted.Length];
			aes.IV.CopyTo(result, 0);
			encrypted.CopyTo(result, aes.IV.Length);
			return Convert.ToBase64String(result);
		}
	}

	/// <summary>
	/// 復号（Encryptの逆）
	/// </summary>
	public string Decrypt(string text)
	{
		using (Aes aes = CreateAes()) {
			byte[] data = Convert.FromBase64String(text);
			byte[] iv = new byte[aes.BlockSize / 8];
			Array.Copy(data, iv, iv.Length);
			// The first 16 bytes (BlockSize 128 / 8) are the IV; only text encrypted with the same
			// deviceUniqueIdentifier comes back intact.
			return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, iv.Length, data.Length - iv.Length), iv));
		}
	}

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		// SHA-256 yields 32 bytes, so this is an AES-256 key that depends only on the device
		// identifier.
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
		return aes;
	}

	/// <summary>
	/// データベースを開いて（無いテーブルは作る）run を実行する。失敗したらfalse
	/// </summary>
	private static bool Execute(Action<SqliteCommand> run)
	{
		try {
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, DBFileName))) {
				connection.Open();
				using (SqliteCommand command = connection.CreateCommand()) {
					// This runs on every call, so the first call on a new device creates the
					// table.
					foreach (string create in CreateTableSql) {
						command.CommandText = create;
						command.ExecuteNonQuery();
					}
					run(command);
				}
			}
			return true;
		} catch (SqliteException e) {
			Debug.Log("[DBAccessUtility] " + e.Message);
			return false;
		}
	}

	private static string Where(SqliteCommand command, Dictionary<string, string> condition)
	{
		List<string> wheres = new List<string>();
		foreach (KeyValuePair<string, string> pair in condition) {
			string value = pair.Value.Trim();
			// Example: " IN ( 1,2 ) " trims to "IN ( 1,2 )"; the text after '(' loses its ')' and
			// splits into 1 and 2, giving "col" IN (@p0, @p1).
			if (value.StartsWith("IN", StringComparison.OrdinalIgnoreCase) && value.EndsWith(")")) {
				List<string> names = new List<string>();
				foreach (string item in value.Substring(value.IndexOf('(') + 1).TrimEnd(')').Split(',')) {
					names.Add(AddParameter(command, item.Trim()));
				}
				wheres.Add(Quote(pair.Key) + " IN (" + string.Join(", ", names.ToArray()) + ")");
			} else {
				wheres.Add(Quote(pair.Key) + " = " + AddParameter(command, pair.Value));
			}
		}
		return wheres.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", wheres.ToArray());
	}

	private static string AddParameter(SqliteCommand command, string value)
	{
		string name = "@p" + command.Parameters.Count;
		// Names come from the current parameter count, so they stay unique within one command; a
		// null value is bound as SQL NULL.
		command.Parameters.AddWithValue(name, (object)value ?? DBNull.Value);
		return name;
	}

	private static string Quote(string name)
	{
		// Embedded double quotes are doubled: a"b becomes "a""b".
		return "\"" + name.Replace("\"", "\"\"") + "\"";
	}
}
