// Stand-in for LitJson.JsonMapper (LitJson library, not available here): object <-> JSON through System.Text.Json, public fields and properties.
using System.Text.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		// As LitJson maps: public fields and properties, names as written, enums as numbers,
		// unknown members skipped, comments and trailing commas allowed on reading.
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions {
			IncludeFields = true,
			PropertyNameCaseInsensitive = false,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
			WriteIndented = false,
		};

		public static T ToObject<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, s_options);
		}

		public static string ToJson(object obj)
		{
			if (obj == null) return "null";
			return JsonSerializer.Serialize(obj, obj.GetType(), s_options);
		}
	}
}
