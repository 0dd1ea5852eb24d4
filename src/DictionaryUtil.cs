using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads typed values out of a loaded dictionary: each value is parsed from its ToString() (JSON numbers come
/// back as long or double, bools were saved as "True"/"False"); a missing key or an unreadable value gives the
/// default.
/// </summary>
public static class DictionaryUtil {

	static string GetText (Dictionary<string, object> dic, string key) {
		object value;
		if (dic == null || !dic.TryGetValue (key, out value) || value == null) {
			return null;
		}
		return System.Convert.ToString (value, CultureInfo.InvariantCulture);
	}

	public static int GetDictionaryIntValue (Dictionary<string, object> dic, string key, int defaultValue) {
		int value;
		return int.TryParse (GetText (dic, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static float GetDictionaryFloatValue (Dictionary<string, object> dic, string key, float defaultValue) {
		float value;
		return float.TryParse (GetText (dic, key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static double GetDictionaryDoubleValue (Dictionary<string, object> dic, string key, double defaultValue) {
		double value;
		return double.TryParse (GetText (dic, key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static bool GetDictionaryBoolValue (Dictionary<string, object> dic, string key, bool defaultValue) {
		bool value;
		return bool.TryParse (GetText (dic, key), out value) ? value : defaultValue;
	}

	public static string GetDictionaryStringValue (Dictionary<string, object> dic, string key, string defaultValue) {
		return GetText (dic, key) ?? defaultValue;
	}
}
