// Stand-in for MiniJSON (the small JSON reader and writer): hands the work to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON {
	/// <summary>
	/// Reads JSON text into List&lt;object&gt; (arrays), Dictionary&lt;string, object&gt; (objects), string,
	/// double (every number), bool and null. Text that is not JSON gives null.
	/// </summary>
	public static object jsonDecode(string json) {
		try {
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				return ToObject(doc.RootElement);
			}
		}
		catch (JsonException) {
			return null;
		}
	}

	/// <summary>Writes arrays and lists, dictionaries, strings, numbers, bools and null as JSON text.</summary>
	public static string jsonEncode(object value) {
		using (MemoryStream stream = new MemoryStream()) {
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				Write(writer, value);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static object ToObject(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	static void Write(Utf8JsonWriter writer, object value) {
		if (value == null) {
			writer.WriteNullValue();
		}
		else if (value is string) {
			writer.WriteStringValue((string)value);
		}
		else if (value is bool) {
			writer.WriteBooleanValue((bool)value);
		}
		else if (value is IDictionary) {
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				writer.WritePropertyName(entry.Key.ToString());
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IEnumerable) {
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value) Write(writer, item);
			writer.WriteEndArray();
		}
		else {
			writer.WriteNumberValue(Convert.ToDouble(value));
		}
	}
}
