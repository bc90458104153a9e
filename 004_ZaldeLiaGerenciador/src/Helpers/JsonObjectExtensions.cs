using System.Text.Json.Nodes;

namespace ZaldeLia.Gerenciador.Helpers
{
    /// <summary>
    /// Extensões utilitárias para leitura segura de JsonObject.
    /// Evita repetição de null checks ao desserializar respostas da API.
    /// </summary>
    public static class JsonObjectExtensions
    {
        /// <summary>
        /// Lê uma propriedade do JSON com fallback seguro.
        /// Retorna o fallback se a propriedade não existir, for null ou não for convertível.
        /// </summary>
        public static T GetValueOrDefault<T>(this JsonObject obj, string key, T fallback)
        {
            if (!obj.TryGetPropertyValue(key, out var node) || node is null)
                return fallback;

            try
            {
                // Throws when the node's kind does not match T, for example a number sent as the
                // string "42" but read as int.
                return node.GetValue<T>();
            }
            catch
            {
                // Fallback: tentar parse a partir do valor raw
                string raw = node.ToString();

                if (typeof(T) == typeof(int) && int.TryParse(raw, out var intVal))
                    return (T)(object)intVal;

                if (typeof(T) == typeof(bool) && bool.TryParse(raw, out var boolVal))
                    return (T)(object)boolVal;

                if (typeof(T) == typeof(string))
                    return (T)(object)raw;

                // Other types such as long or double get no retry.
                return fallback;
            }
        }
    }
}
