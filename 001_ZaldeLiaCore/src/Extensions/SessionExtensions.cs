/*
 * Stores typed objects in the ASP.NET Core session as JSON strings and reads them back; GetObject
 * returns the type's default when the key is absent.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace ZaldeLia.Core.Extensions
{
    public static class SessionExtensions
    {
        public static void SetObject<T>(this ISession session, string key, T value)
        {
            session.SetString(key, JsonSerializer.Serialize(value));
        }

        public static T? GetObject<T>(this ISession session, string key)
        {
            var value = session.GetString(key);
            return value == null ? default : JsonSerializer.Deserialize<T>(value);
        }
    }
}
