using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>
/// A key -> value store kept in one file per name in the data folder (persistentDataPath).
/// A new store is empty: Load reads the file, Save writes the whole store over it, so a new store
/// saved without a Load clears the file. Values are held by reference until Save, which writes
/// them as JSON; after a Load each value is read back as the type the first getter asks for, and
/// that same instance is returned (and saved) from then on.
/// </summary>
public class CDS
{
	private const string FILE_EXT = ".cds";

	private static readonly JsonSerializerOptions jsonOptions_ = new JsonSerializerOptions
	{
		IncludeFields = true,
		NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
	};

	/// <summary>A value read from the file and not yet asked for: its JSON text.</summary>
	private class StoredJson
	{
		public string json_;
	}

	private readonly string fileName_;
	private Dictionary<string, object> data_ = new Dictionary<string, object>();

	public CDS(string fileName)
	{
		fileName_ = fileName;
	}

	private string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, fileName_ + FILE_EXT); }
	}

	/// <summary>
	/// Reads the saved store, replacing what this object holds. False when no file exists yet (or it
	/// cannot be read); the store is then left as it is.
	/// </summary>
	public bool Load()
	{
		string path = FilePath;
		if (!File.Exists(path))
		{
			return false;
		}

		try
		{
			Dictionary<string, object> loaded = new Dictionary<string, object>();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty prop in doc.RootElement.EnumerateObject())
				{
					StoredJson stored = new StoredJson();
					stored.json_ = prop.Value.GetRawText();
					loaded[prop.Name] = stored;
				}
			}
			data_ = loaded;
			return true;
		}
		catch (Exception e)
		{
			CLog.Log("CDS load fail : " + fileName_ + " : " + e.Message, CLog.LEVEL.WARNING);
			return false;
		}
	}

	/// <summary>Writes every key and its current value to the file.</summary>
	public void Save()
	{
		string path = FilePath;
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in data_)
				{
					writer.WritePropertyName(pair.Key);
					StoredJson stored = pair.Value as StoredJson;
					if (stored != null)
					{
						writer.WriteRawValue(stored.json_, true);
					}
					else if (pair.Value == null)
					{
						writer.WriteNullValue();
					}
					else
					{
						JsonSerializer.Serialize(writer, pair.Value, pair.Value.GetType(), jsonOptions_);
					}
				}
				writer.WriteEndObject();
			}

			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string temp = path + ".tmp";
			File.WriteAllBytes(temp, stream.ToArray());
			File.Move(temp, path, true);
		}
	}

	public bool ExistData(string key)
	{
		return data_.ContainsKey(key);
	}

	/// <summary>Adds the key or replaces its value.</summary>
	public void AddData<T>(string key, T value)
	{
		data_[key] = value;
	}

	/// <summary>The value of the key, or default(T) (0, false, null) when it is absent.</summary>
	public T GetData<T>(string key)
	{
		T value;
		TryGet<T>(key, out value);
		return value;
	}

	/// <summary>False, with value = defaultValue, when the key is absent, null or not a T.</summary>
	public bool GetData<T>(string key, out T value, T defaultValue)
	{
		if (TryGet<T>(key, out value) && value != null)
		{
			return true;
		}
		value = defaultValue;
		return false;
	}

	/// <summary>False, with value = defaultValue, when the key is absent, null or not a list of T.</summary>
	public bool GetListTypeData<T>(string key, out List<T> value, List<T> defaultValue = null)
	{
		if (TryGet<List<T>>(key, out value) && value != null)
		{
			return true;
		}
		value = defaultValue;
		return false;
	}

	private bool TryGet<T>(string key, out T value)
	{
		value = default(T);
		object stored;
		if (key == null || !data_.TryGetValue(key, out stored))
		{
			return false;
		}

		if (stored is T)
		{
			value = (T)stored;
			return true;
		}
		if (stored == null)
		{
			return true;
		}

		// A value read from the file, or kept as another type (List<int> asked as List<long>):
		// converted through its JSON form. The converted instance replaces the stored one, so
		// changes to it reach the next Save.
		try
		{
			StoredJson json = stored as StoredJson;
			string text = json != null ? json.json_ : JsonSerializer.Serialize(stored, stored.GetType(), jsonOptions_);
			value = JsonSerializer.Deserialize<T>(text, jsonOptions_);
			data_[key] = value;
			return true;
		}
		catch (Exception e)
		{
			CLog.Log("CDS " + fileName_ + " : " + key + " is not a " + typeof(T).Name + " : " + e.Message, CLog.LEVEL.WARNING);
			value = default(T);
			return false;
		}
	}
}
