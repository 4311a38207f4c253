// Stand-in for Easy Save 2 (ES2Writer, ES2Reader): tagged values kept as JSON in one file per name under the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>Collects tagged values and writes them to the file on Save; tags already in the file are kept.</summary>
public class ES2Writer : IDisposable
{
	readonly string path;
	readonly Dictionary<string, string> values;

	ES2Writer(string path)
	{
		this.path = path;
		values = ES2File.Load(path);
	}

	public static ES2Writer Create(string fileName)
	{
		return new ES2Writer(ES2File.PathOf(fileName));
	}

	public void Write<T>(T value, string tag)
	{
		values[tag] = JsonSerializer.Serialize(value);
	}

	public void Save()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonSerializer.Serialize(values));
	}

	/// <summary>Values not saved are dropped.</summary>
	public void Dispose()
	{
	}
}

/// <summary>Reads tagged values from a file written by ES2Writer.</summary>
public class ES2Reader : IDisposable
{
	readonly string fileName;
	readonly Dictionary<string, string> values;

	ES2Reader(string fileName, Dictionary<string, string> values)
	{
		this.fileName = fileName;
		this.values = values;
	}

	public static ES2Reader Create(string fileName)
	{
		string path = ES2File.PathOf(fileName);
		if (!File.Exists(path))
			throw new FileNotFoundException("Easy Save file not found: " + fileName, path);
		return new ES2Reader(fileName, ES2File.Load(path));
	}

	public T Read<T>(string tag)
	{
		string json;
		if (!values.TryGetValue(tag, out json))
			throw new KeyNotFoundException("Tag '" + tag + "' not found in Easy Save file " + fileName);
		return JsonSerializer.Deserialize<T>(json);
	}

	public void Dispose()
	{
	}
}

static class ES2File
{
	public static string PathOf(string fileName)
	{
		return Path.Combine(Engine.DataFolder, fileName);
	}

	public static Dictionary<string, string> Load(string path)
	{
		if (!File.Exists(path))
			return new Dictionary<string, string>();
		return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
	}
}
