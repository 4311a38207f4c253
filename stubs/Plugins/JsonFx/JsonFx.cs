// Stand-in for JsonFx 1.x (JsonFx.Json: JsonReader.Deserialize<T>, JsonWriter.Serialize): hands on to System.Text.Json with public fields, enums as numbers and ISO dates.
using System;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	/// <summary>Reads JSON text into objects: public fields and properties by name, unknown members ignored.</summary>
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonSerializer.Deserialize<T>(value, JsonSettings.Options);
		}
	}

	/// <summary>Writes objects as JSON text: public fields and readable properties, enums as numbers.</summary>
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			if (value == null)
				return "null";
			return JsonSerializer.Serialize(value, value.GetType(), JsonSettings.Options);
		}
	}

	static class JsonSettings
	{
		public static readonly JsonSerializerOptions Options = Create();

		static JsonSerializerOptions Create()
		{
			JsonSerializerOptions options = new JsonSerializerOptions();
			options.IncludeFields = true;
			options.NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals;
			options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
			options.Converters.Add(new DateTimeText());
			return options;
		}
	}

	/// <summary>DateTime as ISO 8601 text; reading also takes other invariant date forms ("2016-01-02 10:00:00").</summary>
	sealed class DateTimeText : JsonConverter<DateTime>
	{
		public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			if (reader.TokenType != JsonTokenType.String)
				throw new JsonException("A date must be a string.");
			return DateTime.Parse(reader.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
		{
			writer.WriteStringValue(value.ToString("o", CultureInfo.InvariantCulture));
		}
	}
}
