/*
 * Holds the outcome of one API call: a success flag, the HTTP status, error text, the raw response
 * body and the deserialized data. Instances come from the Ok and Fail factories, and ApiHttp uses
 * these for every response. The shared JsonOpts configures both request payload serialization and
 * response deserialization.
 */
using System;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZaldeLia.Core.DTOs.API
{
    public sealed class ApiResult<T>
    {
        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Error { get; set; }
        public string RawBody { get; set; }
        public T Data { get; set; }

        public static ApiResult<T> Ok(
            T data,
            HttpStatusCode code = HttpStatusCode.OK,
            string rawBody = null)
        {
            return new ApiResult<T>
            {
                Success = true,
                StatusCode = code,
                Data = data,
                RawBody = rawBody
            };
        }

        public static ApiResult<T> Fail(
            string error,
            HttpStatusCode code,
            string rawBody = null)
        {
            return new ApiResult<T>
            {
                Success = false,
                StatusCode = code,
                Error = error,
                RawBody = rawBody
            };
        }

        /// <summary>
        /// Keeps only the exception's message, not its type or stack trace, and the status defaults
        /// to 0.
        /// </summary>
        public static ApiResult<T> Fail(
            Exception ex,
            HttpStatusCode code = default,
            string rawBody = null)
        {
            return new ApiResult<T>
            {
                Success = false,
                StatusCode = code,
                Error = ex.Message,
                RawBody = rawBody
            };
        }

        public override string ToString()
        {
            if (Success)
                return $"OK ({(int)StatusCode}) {StatusCode}";

            // Caps the body at 200 characters so log lines stay short; a null body prints
            // "<vazio>".
            var body = RawBody is null
                ? "<vazio>"
                : RawBody.Substring(0, Math.Min(200, RawBody.Length));

            return $"ERR ({(int)StatusCode}) {StatusCode} | {Error ?? "n/a"} | Body={body}";
        }
        /// <summary>
        /// Static per closed generic type, so ApiResult&lt;A&gt; and ApiResult&lt;B&gt; hold
        /// separate but identically configured instances. Names match case-insensitively, and null
        /// properties are left out when writing.
        /// </summary>
        public static JsonSerializerOptions JsonOpts { get; } = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };
    }
}
