/*
 * Reads a typed value from a JsonObject by key and returns the caller's default when the key is
 * missing, the value is JSON null or of another kind, or the text won't parse. The bool and int
 * overloads accept either the native JSON type or its string form. Any exception inside an
 * overload also yields the default.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ZaldeLia.Gerenciador;

internal static class JsonObjectExtensions
{
    // Extensões para ler com segurança (lidam com JSON null, string vs bool nativo)
    public static bool GetValueOrDefault(this JsonObject obj, string key, bool def)
    {
        try
        {
            var node = obj[key];
            if (node is JsonValue val)
            {
                if (val.TryGetValue<bool>(out var valBool)) return valBool;
                // bool.TryParse ignores case, so "True" or "false" work, while "yes" or "1" fall
                // through to def.
                if (val.TryGetValue<string>(out var valStr) && bool.TryParse(valStr, out var resStr)) return resStr;
            }
            return def;
        }
        catch { return def; }
    }

    public static string GetValueOrDefault(this JsonObject obj, string key, string def)
    {
        try
        {
            var node = obj[key];
            if (node == null) return def;
            
            if (node is JsonValue val && val.TryGetValue<string>(out var valStr) && !string.IsNullOrWhiteSpace(valStr))
                return valStr;
            
            // A whitespace-only string ends here as def, and a number or object makes
            // GetValue<string> throw, which the catch turns into def.
            var str = node.GetValue<string>();
            return string.IsNullOrWhiteSpace(str) ? def : str;
        }
        catch { return def; }
    }

    public static int GetValueOrDefault(this JsonObject obj, string key, int def)
    {
        try
        {
            var node = obj[key];
            if (node == null) return def;

            if (node is JsonValue val && val.TryGetValue<int>(out var valInt)) return valInt;
            
            // Covers numbers sent as text, such as "42" giving 42, while "abc" gives def.
            var str = node.GetValue<string>();
            return int.TryParse(str, out var res) ? res : def;
        }
        catch { return def; }
    }
}
