/*
 * Reads a typed value from a JsonObject property, returning the fallback when the key is missing
 * or null, and when direct conversion fails, retrying int, bool and string through the node's
 * text.
 */
using System.Text.Json.Nodes;

namespace ZaldeLia.Gerenciador.Helpers;

public static class JsonObjectExtensions
{
    public static T GetValueOrDefault<T>(this JsonObject obj, string key, T fallback)
    {
        if (!obj.TryGetPropertyValue(key, out var node) || node is null)
            return fallback;

        try
        {
            return node.GetValue<T>();
        }
        catch
        {
            var str = node.ToString();
            if (typeof(T) == typeof(int) && int.TryParse(str, out var i))
                return (T)(object)i;
            if (typeof(T) == typeof(bool) && bool.TryParse(str, out var b))
                return (T)(object)b;
            // For string, any node kind yields its ToString text, so this branch returns a value
            // instead of the fallback.
            if (typeof(T) == typeof(string))
                return (T)(object)str;
            return fallback;
        }
    }
}
