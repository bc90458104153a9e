/*
 * Wraps HERE, Google and openrouteservice for geocoding, reverse geocoding and routing, and two
 * Brazilian postal-code services for CEP lookup, turning each provider's JSON into the shared
 * AddressResultDTO, DistanceResultDTO, GoogleRouteResultDTO or CepLookupDTO shapes. Forward
 * geocoding produces the coordinates that the distance methods need, since most of them read
 * Latitude and Longitude with the null-forgiving operator and throw if either is missing. Every
 * call except the CEP lookup goes through one named HttpClient created at construction, and API
 * keys come from the bound RastreioOptions. Each provider's accuracy labels are mapped onto a
 * common Types list and a 0–1 Confidence score, so results from different providers can be
 * compared.
 */
using ZaldeLia.Core.Config;
using ZaldeLia.Core.DTOs.Rastreio;
using ZaldeLia.Core.Util;
using Microsoft.Extensions.Options;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace ZaldeLia.Core.Helpers.Rastreio
{
    public class RastreioHelper : IRastreioHelper
    {
        /// <summary>
        /// Named "Rastreio" client, created once in the constructor and reused by every geocoding,
        /// reverse-geocoding and routing call, so whatever is configured for that name applies to
        /// all of them.
        /// </summary>
        private readonly HttpClient _http;
        /// <summary>
        /// Used only by LookupCepAsync, which creates its own unnamed client on each call.
        /// </summary>
        private readonly IHttpClientFactory _httpFactory;
        /// <summary>
        /// Options are read once at construction, and each request takes its provider key from
        /// Providers.Here, Providers.Google or Providers.Ors.
        /// </summary>
        private readonly RastreioOptions _opt;

        public RastreioHelper(IHttpClientFactory httpFactory, IOptions<RastreioOptions> opt)
        {
            _http = httpFactory.CreateClient("Rastreio");
            _httpFactory = httpFactory;
            _opt = opt.Value;
        }

        /// <summary>
        /// Formats coordinates with the invariant culture so they always use a dot as the decimal
        /// separator. Under a pt-BR culture, -23.55 would otherwise render as -23,55 and break the
        /// comma-separated lat,lng pairs in the URLs. For example, -46.6333 becomes "-46.6333".
        /// </summary>
        private static string F(double v) => v.ToString("G", CultureInfo.InvariantCulture);

        /// <summary>
        /// Geocodes through HERE with one free-text query built from all request fields, and uses
        /// only the first item of the response. Fields HERE returns replace the request's values,
        /// and absent fields fall back to the request. Returns null on a non-success status or an
        /// empty items array, but a response lacking items, position or address throws.
        /// </summary>
        public async Task<AddressResultDTO?> GeocodeHereAsync(AddressRequestDTO req, CancellationToken ct)
        {
            // The query reads street number, district, city - state, zip, country, e.g. "Rua A 10,
            // Centro, Campinas - SP, 13010000, BR". Empty request fields leave bare separators in
            // the text.
            var q = $"{req.Street} {req.Number}, {req.District}, {req.City} - {req.State}, {req.ZipCode}, {req.Country}";
            // The whole query is escaped as one data string, so its commas, spaces and hyphen stay
            // inside the q value.
            var url = $"https://geocode.search.hereapi.com/v1/geocode?q={Uri.EscapeDataString(q)}&apiKey={_opt.Providers.Here.ApiKey}";

            // A non-success status returns null, while transport exceptions and cancellation
            // propagate to the caller, unlike in the reverse-geocode methods.
            using var resp = await _http.GetAsync(url, ct);
            if (!resp.IsSuccessStatusCode) return null;

            using var stream = await resp.Content.ReadAsStreamAsync(ct);
            using var doc = await JsonDocument.ParseAsync(stream, cancellationToken: ct);

            // FirstOrDefault on an empty array yields default(JsonElement), whose ValueKind is
            // Undefined; the next check uses that as the no-result test.
            var first = doc.RootElement.GetProperty("items").EnumerateArray().FirstOrDefault();
            if (first.ValueKind == JsonValueKind.Undefined) return null;

            var pos = first.GetProperty("position");
            double lat = pos.GetProperty("lat").GetDouble();
            double lng = pos.GetProperty("lng").GetDouble();

            // State prefers stateCode, then the full state name, then req.State. A property that
            // exists but holds JSON null becomes an empty string instead of falling back, so
            // "city": null gives City "" rather than req.City.
            var addr = first.GetProperty("address");
            // HERE nem sempre fornece tudo — aplicamos fallback
            string state = addr.TryGetProperty("stateCode", out var sc) ? (sc.GetString() ?? "")
                          : addr.TryGetProperty("state", out var st) ? (st.GetString() ?? "") : req.State;
            string city = addr.TryGetProperty("city", out var ci) ? (ci.GetString() ?? "") : req.City;
            string district = addr.TryGetProperty("district", out var di) ? (di.GetString() ?? "") : req.District;
            string street = addr.TryGetProperty("street", out var s) ? (s.GetString() ?? "") : req.Street;
            string number = addr.TryGetProperty("houseNumber", out var hn) ? (hn.GetString() ?? "") : req.Number;
            string zip = addr.TryGetProperty("postalCode", out var pc) ? (pc.GetString() ?? "") : req.ZipCode;

            // The key is built from the merged HERE-or-request values, not the raw request, so it
            // follows HERE's reading of the address.
            var key = AddressNormalizeHelper.BuildKey(req.Country, state, city, district, street, number, zip);

            // Types holds one label: "street_address" when a house number is known, otherwise
            // "route". Confidence is 0.9 only when resultType equals houseNumber
            // case-insensitively, and 0.7 otherwise, including when resultType is absent. State
            // and ZipCode pass through the shared normalizers; the other address fields are kept
            // as merged.
            return new AddressResultDTO
            {
                Found = true,
                NormalizedKey = key,
                Country = req.Country,
                State = UFBrasil.NormalizeUfSigla(state),
                City = city,
                District = district,
                Street = street,
                Number = number,
                ZipCode = AddressNormalizeHelper.NormalizeZip(zip),
                Latitude = lat,
                Longitude = lng,
                Provider = "HERE",
                Types = new List<string> { string.IsNullOrWhiteSpace(number) ? "route" : "street_address" },
                MatchType = first.TryGetProperty("resultType", out var rt) ? rt.GetString() : null,
                Confidence = first.TryGetProperty("resultType", out var rt2)
                             && string.Equals(rt2.GetString(), "houseNumber", StringComparison.OrdinalIgnoreCase) ? 0.9 : 0.7
            };
        }

        /// <summary>
        /// Geocodes through the Google Geocoding API with Portuguese output and a Brazil region
        /// bias. Unlike the HERE variant, it reads only coordinates, location_type and types from
        /// the first result; every address field and the key come unchanged from the request.
        /// Returns null on a non-success status or an empty results array, which also covers a 200
        /// reply whose status is ZERO_RESULTS.
        /// </summary>
        public async Task<AddressResultDTO?> GeocodeGoogleAsync(AddressRequestDTO req, CancellationToken ct)
        {
            var q = $"{req.Street} {req.Number}, {req.District}, {req.City} - {req.State}, {req.ZipCode}, {req.Country}";
            var url = $"https://maps.googleapis.com/maps/api/geocode/json" +
                      $"?address={Uri.EscapeDataString(q)}&key={_opt.Providers.Google.ApiKey}&language=pt-BR&region=BR";

            using var resp = await _http.GetAsync(url, ct);
            if (!resp.IsSuccessStatusCode) return null;

            using var stream = await resp.Content.ReadAsStreamAsync(ct);
            using var doc = await JsonDocument.ParseAsync(stream, cancellationToken: ct);

            var first = doc.RootElement.GetProperty("results").EnumerateArray().FirstOrDefault();
            if (first.ValueKind == JsonValueKind.Undefined) return null;

            var geom = first.GetProperty("geometry");
            var loc = geom.GetProperty("location");
            double lat = loc.GetProperty("lat").GetDouble();
            double lng = loc.GetProperty("lng").GetDouble();

            // geometry is looked up again with TryGetProperty, but it always exists at this point,
            // because the earlier GetProperty call would already have thrown.
            string? locationType = first.TryGetProperty("geometry", out var g) && g.TryGetProperty("location_type", out var lt) ? lt.GetString() : null;

            // Null or blank type entries are dropped. When none remain, Types falls back to the
            // same number-based route/street_address rule as HERE.
            var types = first.TryGetProperty("types", out var typesEl) && typesEl.ValueKind == JsonValueKind.Array
                        ? typesEl.EnumerateArray().Select(x => x.GetString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList()
                        : new List<string>();

            // Para simplificar, padronizamos resposta mantendo o que o usuário enviou quando o Google for menos explícito
            var key = AddressNormalizeHelper.BuildKey(req.Country, req.State, req.City, req.District, req.Street, req.Number, req.ZipCode);

            var dto = new AddressResultDTO
            {
                Found = true,
                NormalizedKey = key,
                Country = req.Country,
                State = UFBrasil.NormalizeUfSigla(req.State),
                City = req.City,
                District = req.District,
                Street = req.Street,
                Number = req.Number,
                ZipCode = AddressNormalizeHelper.NormalizeZip(req.ZipCode),
                Latitude = lat,
                Longitude = lng,
                Provider = "GOOGLE",
                Types = types.Count > 0 ? types : new List<string> { string.IsNullOrWhiteSpace(req.Number) ? "route" : "street_address" },
                MatchType = locationType
            };

            // Maps location_type to a score case-insensitively, e.g. "rooftop" gives 0.95 and
            // "APPROXIMATE" gives 0.45. A missing location_type makes the switch input null, which
            // falls to the 0.55 default.
            dto.Confidence = locationType?.ToUpperInvariant() switch
            {
                "ROOFTOP" => 0.95,
                "RANGE_INTERPOLATED" => 0.7,
                "GEOMETRIC_CENTER" => 0.6,
                "APPROXIMATE" => 0.45,
                _ => 0.55
            };

            return dto;
        }

        /// <summary>
        /// Geocodes through openrouteservice, asking for a single result. Like the Google variant,
        /// it keeps the request's address fields and key and reads only coordinates plus the layer,
        /// accuracy and confidence properties.
        /// </summary>
        public async Task<AddressResultDTO?> GeocodeOrsAsync(AddressRequestDTO req, CancellationToken ct)
        {
            var q = $"{req.Street} {req.Number}, {req.District}, {req.City} - {req.State}, {req.ZipCode}, {req.Country}";
            var url = $"https://api.openrouteservice.org/geocode/search" +
                      $"?api_key={_opt.Providers.Ors.ApiKey}&text={Uri.EscapeDataString(q)}&size=1&lang=pt";

            using var resp = await _http.GetAsync(url, ct);
            if (!resp.IsSuccessStatusCode) return null;

            using var stream = await resp.Content.ReadAsStreamAsync(ct);
            using var doc = await JsonDocument.ParseAsync(stream, cancellationToken: ct);

            var first = doc.RootElement.GetProperty("features").EnumerateArray().FirstOrDefault();
            if (first.ValueKind == JsonValueKind.Undefined) return null;

            // GeoJSON stores positions as [longitude, latitude], so index 0 is lng and index 1 is
            // lat. For example, [-46.63, -23.55] gives lat -23.55 and lng -46.63. Fewer than two
            // entries throws IndexOutOfRangeException.
            var coords = first.GetProperty("geometry").GetProperty("coordinates").EnumerateArray().ToArray();
            double lng = coords[0].GetDouble();
            double lat = coords[1].GetDouble();

            var props = first.GetProperty("properties");
            string? layer = props.TryGetProperty("layer", out var lay) ? lay.GetString() : null;
            string? accuracy = props.TryGetProperty("accuracy", out var acc) ? acc.GetString() : null;
            // A confidence that exists but is not a number makes GetDouble throw. A missing one
            // stays null, so the accuracy-based fallback below applies.
            double? confidence = props.TryGetProperty("confidence", out var conf) ? conf.GetDouble() : (double?)null;

            var key = AddressNormalizeHelper.BuildKey(req.Country, req.State, req.City, req.District, req.Street, req.Number, req.ZipCode);

            var dto = new AddressResultDTO
            {
                Found = true,
                NormalizedKey = key,
                Country = req.Country,
                State = UFBrasil.NormalizeUfSigla(req.State),
                City = req.City,
                District = req.District,
                Street = req.Street,
                Number = req.Number,
                ZipCode = AddressNormalizeHelper.NormalizeZip(req.ZipCode),
                Latitude = lat,
                Longitude = lng,
                Provider = "ORS"
            };

            // Layer address gives street_address and layer street gives route; any other or
            // missing layer gives the generic address label.
            dto.Types = new List<string>
            {
                string.Equals(layer, "address", StringComparison.OrdinalIgnoreCase) ? "street_address" :
                string.Equals(layer, "street", StringComparison.OrdinalIgnoreCase) ? "route" : "address"
            };
            // MatchType prefers accuracy, then layer, then the literal "approximate".
            dto.MatchType = accuracy ?? layer ?? "approximate";
            // The provider's own confidence wins when present. Otherwise accuracy point scores
            // 0.85, centroid 0.6 and anything else 0.5. For example, no accuracy and layer street
            // give MatchType "street" and Confidence 0.5.
            dto.Confidence = confidence ?? (string.Equals(accuracy, "point", StringComparison.OrdinalIgnoreCase) ? 0.85
                               : (string.Equals(accuracy, "centroid", StringComparison.OrdinalIgnoreCase) ? 0.6 : 0.5));

            return dto;
        }

        /// <summary>
        /// Routes between two geocoded points with HERE Routing v8, asking only for the summary.
        /// Any mode other than exactly "walking" maps to car, including "Walking", "bicycling" and
        /// null. Both inputs need Latitude and Longitude, because .Value on a null value throws
        /// InvalidOperationException before any request is sent.
        /// </summary>
        public async Task<DistanceResultDTO?> DistanceHereAsync(AddressResultDTO o, AddressResultDTO d, string mode, CancellationToken ct)
        {
            var transport = mode == "walking" ? "pedestrian" : "car";
            var url = $"https://router.hereapi.com/v8/routes" +
                      $"?transportMode={transport}" +
                      $"&origin={F(o.Latitude!.Value)},{F(o.Longitude!.Value)}" +
                      $"&destination={F(d.Latitude!.Value)},{F(d.Longitude!.Value)}" +
                      $"&return=summary" +
                      $"&apikey={_opt.Providers.Here.ApiKey}";

            using var resp = await _http.GetAsync(url, ct);
            if (!resp.IsSuccessStatusCode) return null;

            using var stream = await resp.Content.ReadAsStreamAsync(ct);
            using var doc = await JsonDocument.ParseAsync(stream, cancellationToken: ct);

            var route = doc.RootElement.GetProperty("routes").EnumerateArray().FirstOrDefault();
            if (route.ValueKind == JsonValueKind.Undefined) return null;

            // Length and duration come from the first section only. An empty sections array makes
            // First throw.
            var section = route.GetProperty("sections").EnumerateArray().First();
            var summary = section.GetProperty("summary");
            var lengthM = summary.GetProperty("length").GetDouble(); // metros
            var durationS = summary.GetProperty("duration").GetDouble(); // segundos

            // Converts units, e.g. length 12345 m and duration 900 s become 12.345 km and 15 min.
            // The keys are copied from the inputs' NormalizedKey and may be null.
            return new DistanceResultDTO
            {
                OriginKey = o.NormalizedKey,
                DestinationKey = d.NormalizedKey,
                DistanceKm = lengthM / 1000d,
                DurationMin = durationS / 60d,
                Provider = "HERE"
            };
        }

        /// <summary>
        /// Makes a single origin-to-destination Distance Matrix lookup. The mode string is sent to
        /// Google as given and becomes driving only when it is null, empty or whitespace.
        /// </summary>
        public async Task<DistanceResultDTO?> DistanceGoogleAsync(AddressResultDTO o, AddressResultDTO d, string mode, CancellationToken ct)
        {
            var url = $"https://maps.googleapis.com/maps/api/distancematrix/json" +
                      $"?origins={F(o.Latitude!.Value)},{F(o.Longitude!.Value)}" +
                      $"&destinations={F(d.Latitude!.Value)},{F(d.Longitude!.Value)}" +
                      $"&mode={(string.IsNullOrWhiteSpace(mode) ? "driving" : mode)}&language=pt-BR&key={_opt.Providers.Google.ApiKey}";

            using var resp = await _http.GetAsync(url, ct);
            if (!resp.IsSuccessStatusCode) return null;

            using var stream = await resp.Content.ReadAsStreamAsync(ct);
            using var doc = await JsonDocument.ParseAsync(stream, cancellationToken: ct);

            var row = doc.RootElement.GetProperty("rows").EnumerateArray().FirstOrDefault();
            if (row.ValueKind == JsonValueKind.Undefined) return null;

            var element = row.GetProperty("elements").EnumerateArray().FirstOrDefault();
            // Google reports per-pair outcomes such as NOT_FOUND or ZERO_RESULTS in the element's
            // status, so anything other than OK returns null. If elements is empty, FirstOrDefault
            // yields an Undefined element, and TryGetProperty on it throws
            // InvalidOperationException.
            if (!element.TryGetProperty("status", out var status) || status.GetString() != "OK") return null;

            var distanceV = element.GetProperty("distance").GetProperty("value").GetDouble(); // metros
            var durationV = element.GetProperty("duration").GetProperty("value").GetDouble(); // segundos

            return new DistanceResultDTO
            {
                OriginKey = o.NormalizedKey,
                DestinationKey = d.NormalizedKey,
                DistanceKm = distanceV / 1000d,
                DurationMin = durationV / 60d,
                Provider = "GOOGLE"
            };
        }

        /// <summary>
        /// Computes a route with the Google Routes API v2 by POSTing a JSON body, using each
        /// endpoint's PlaceId when it has one and coordinates otherwise. It returns null only when
        /// an input is null or has neither a PlaceId nor both coordinates. HTTP errors, empty route
        /// lists and zero distances instead return a GoogleRouteResultDTO with Best null that still
        /// carries the raw response and the request JSON.
        /// </summary>
        public async Task<GoogleRouteResultDTO?> DistanceGoogleRoutesAsync(AddressResultDTO o, AddressResultDTO d, string mode, CancellationToken ct)
        {
            if (o == null || d == null) return null;

            // Origem/Destino: preferir placeId; senão lat/lng
            bool oHasPlace = !string.IsNullOrWhiteSpace(o.PlaceId);
            bool dHasPlace = !string.IsNullOrWhiteSpace(d.PlaceId);

            bool oHasCoords = o.Latitude.HasValue && o.Longitude.HasValue;
            bool dHasCoords = d.Latitude.HasValue && d.Longitude.HasValue;

            // These guards enforce BuildWaypoint's precondition: without a PlaceId it dereferences
            // Latitude and Longitude, which would throw if either were missing.
            if (!oHasPlace && !oHasCoords) return null;
            if (!dHasPlace && !dHasCoords) return null;

            // Normaliza modo do app -> enum do Google Routes
            mode = (mode ?? "driving").Trim().ToLowerInvariant();
            // Mode is trimmed and lowercased first, so " Walking " maps to WALK. Null and any
            // unrecognised mode, including "driving", become DRIVE.
            string travelMode = mode switch
            {
                "walking" => "WALK",
                "bicycling" => "BICYCLE",
                "two_wheeler" => "TWO_WHEELER",
                _ => "DRIVE"
            };

            const string endpoint = "https://routes.googleapis.com/directions/v2:computeRoutes";

            // Sempre retornamos Request + Raw para integração natural (dump + debug)
            object originObj = BuildWaypoint(o);
            object destinationObj = BuildWaypoint(d);

            // routingPreference is set to TRAFFIC_AWARE only for DRIVE and TWO_WHEELER. For
            // walking and cycling it is null, so the serializer options below leave the property
            // out of the body.
            var body = new
            {
                origin = originObj,
                destination = destinationObj,
                travelMode = travelMode,
                routingPreference = (travelMode == "DRIVE" || travelMode == "TWO_WHEELER") ? "TRAFFIC_AWARE" : null,
                languageCode = "pt-BR",
                regionCode = "BR",
                units = "METRIC"
            };

            // The camel-case policy leaves the already-lowercase anonymous property names
            // unchanged. WhenWritingNull is what drops the null routingPreference.
            var json = JsonSerializer.Serialize(body, new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
            });

            using var req = new HttpRequestMessage(HttpMethod.Post, endpoint);
            req.Content = new StringContent(json, Encoding.UTF8, "application/json");
            // The API key is sent in a header rather than in the URL.
            req.Headers.Add("X-Goog-Api-Key", _opt.Providers.Google.ApiKey);

            // Routes v2 requires a field mask listing the response fields to return. This one asks
            // for distance, duration, polyline and leg steps and locations. Only distanceMeters
            // and duration are parsed below; the rest reaches the caller through RawJson.
            req.Headers.Add("X-Goog-FieldMask", "routes.distanceMeters,routes.duration,routes.polyline.encodedPolyline,routes.legs.steps,routes.legs.startLocation,routes.legs.endLocation");

            // The body is read as a string whatever the status, so error payloads also reach the
            // caller in RawJson.
            using var resp = await _http.SendAsync(req, HttpCompletionOption.ResponseContentRead, ct);
            var raw = await resp.Content.ReadAsStringAsync(ct);

            if (!resp.IsSuccessStatusCode)
                return new GoogleRouteResultDTO { Best = null, RawJson = raw, RequestJson = json, Provider = "GOOGLE_ROUTES" };

            using var doc = JsonDocument.Parse(raw);
            var root = doc.RootElement;

            // Primeira rota é a "best"
            if (!root.TryGetProperty("routes", out var routes) || routes.ValueKind != JsonValueKind.Array || routes.GetArrayLength() == 0)
                return new GoogleRouteResultDTO { Best = null, RawJson = raw, RequestJson = json, Provider = "GOOGLE_ROUTES" };

            // Only the first returned route is used for Best.
            var route0 = routes[0];

            // A missing distance defaults to 0, which the positive-distance check further down
            // turns into a result with no Best.
            double distanceMeters = route0.TryGetProperty("distanceMeters", out var distEl) ? distEl.GetDouble() : 0d;

            // Google Routes devolve "duration" como string ex: "1234s"
            double durationSeconds = 0d;
            // Duration arrives as a string with an "s" suffix, e.g. "1234s" becomes "1234", then
            // 1234 s, then about 20.57 min. A value without the suffix, or one that fails to
            // parse, leaves durationSeconds at 0, so Best can still be built with DurationMin 0.
            if (route0.TryGetProperty("duration", out var durEl))
            {
                var durStr = durEl.GetString() ?? "";
                if (durStr.EndsWith("s", StringComparison.OrdinalIgnoreCase))
                {
                    var s = durStr[..^1];
                    if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var val))
                        durationSeconds = val;
                }
            }

            // A zero or negative distance counts as no usable route, even when the HTTP status was
            // success.
            if (distanceMeters <= 0)
                return new GoogleRouteResultDTO { Best = null, RawJson = raw, RequestJson = json, Provider = "GOOGLE_ROUTES" };

            // The keys come from BuildAddressRouteKey rather than NormalizedKey, so they name the
            // PlaceId or coordinates that were actually sent, e.g. "PLACE:abc" or
            // "COORDS:-23.55,-46.63".
            var best = new DistanceResultDTO
            {
                OriginKey = BuildAddressRouteKey(o),
                DestinationKey = BuildAddressRouteKey(d),
                DistanceKm = distanceMeters / 1000d,
                DurationMin = durationSeconds / 60d,
                Provider = "GOOGLE_ROUTES"
            };

            return new GoogleRouteResultDTO
            {
                Best = best,
                RawJson = raw,
                RequestJson = json,
                Provider = "GOOGLE_ROUTES"
            };
        }

        /// <summary>
        /// Identifies an endpoint by what the routing call used: PlaceId first, then
        /// invariant-culture coordinates, then NormalizedKey, and finally the literal "UNKNOWN"
        /// when that is null too. When called from DistanceGoogleRoutesAsync, the last two branches
        /// are never reached, because its guards require a PlaceId or both coordinates.
        /// </summary>
        private static string? BuildAddressRouteKey(AddressResultDTO a)
        {
            if (!string.IsNullOrWhiteSpace(a.PlaceId))
                return $"PLACE:{a.PlaceId}";

            if (a.Latitude.HasValue && a.Longitude.HasValue)
                return $"COORDS:{a.Latitude.Value.ToString("G", System.Globalization.CultureInfo.InvariantCulture)},{a.Longitude.Value.ToString("G", System.Globalization.CultureInfo.InvariantCulture)}";

            // Preferir PlaceId/Coords aqui para evitar ZERO_RESULTS quando o string é montado errado.
            // Se cair aqui, é porque não veio PlaceId nem Lat/Lng.
            return a.NormalizedKey ?? "UNKNOWN";
        }

        /// <summary>
        /// Coordinate-only form of the key: returns "COORDS:lat,lng", or null when either
        /// coordinate is missing, with no PlaceId or NormalizedKey fallback.
        /// </summary>
        private static string? BuildCoordsRouteKey(AddressResultDTO a)
        {
            if (a.Latitude.HasValue && a.Longitude.HasValue)
                return $"COORDS:{a.Latitude.Value.ToString("G", System.Globalization.CultureInfo.InvariantCulture)},{a.Longitude.Value.ToString("G", System.Globalization.CultureInfo.InvariantCulture)}";

            return null;
        }

        /// <summary>
        /// Routes through openrouteservice directions with a GET request. Mode "walking" selects
        /// foot-walking and anything else selects driving-car. Start and end are written lng,lat,
        /// the reverse of the HERE and Google URLs, so lat -23.55, lng -46.63 becomes
        /// start=-46.63,-23.55.
        /// </summary>
        public async Task<DistanceResultDTO?> DistanceOrsAsync(AddressResultDTO o, AddressResultDTO d, string mode, CancellationToken ct)
        {
            var profile = mode == "walking" ? "foot-walking" : "driving-car";
            var url = $"https://api.openrouteservice.org/v2/directions/{profile}" +
                      $"?api_key={_opt.Providers.Ors.ApiKey}&start={F(o.Longitude!.Value)},{F(o.Latitude!.Value)}&end={F(d.Longitude!.Value)},{F(d.Latitude!.Value)}";

            using var resp = await _http.GetAsync(url, ct);
            if (!resp.IsSuccessStatusCode) return null;

            using var stream = await resp.Content.ReadAsStreamAsync(ct);
            using var doc = await JsonDocument.ParseAsync(stream, cancellationToken: ct);

            // The response is read as GeoJSON, so the route summary is taken from the first
            // feature's properties.
            var feature = doc.RootElement.GetProperty("features").EnumerateArray().FirstOrDefault();
            if (feature.ValueKind == JsonValueKind.Undefined) return null;

            var props = feature.GetProperty("properties");
            var summary = props.GetProperty("summary");
            var distanceM = summary.GetProperty("distance").GetDouble(); // m
            var durationS = summary.GetProperty("duration").GetDouble(); // s

            return new DistanceResultDTO
            {
                OriginKey = o.NormalizedKey,
                DestinationKey = d.NormalizedKey,
                DistanceKm = distanceM / 1000d,
                DurationMin = durationS / 60d,
                Provider = "ORS"
            };
        }

        /// <summary>
        /// Resolves a Brazilian CEP to state, city, district and IBGE city code, trying BrasilAPI
        /// first and ViaCEP second. The first provider that yields a usable DTO wins, and null
        /// means neither did. Network exceptions are not caught, so a failure reaching BrasilAPI
        /// propagates instead of falling back to ViaCEP.
        /// </summary>
        public async Task<CepLookupDTO?> LookupCepAsync(string cepDigits, CancellationToken ct)
        {
            // normaliza para 8 dígitos
            cepDigits = AddressNormalizeHelper.NormalizeZip(cepDigits);

            // This lookup uses the factory's default client instead of the named one, so the
            // "Rastreio" client configuration does not apply here.
            using var client = _httpFactory.CreateClient();

            // 1) BrasilAPI (usa velocidade dos Correios - muito rápido)
            //    Endpoint: https://brasilapi.com.br/api/cep/v2/{cep}
            {
                // The braces scope url, resp, json and dto so that the ViaCEP block can reuse the
                // same names.
                var url = $"https://brasilapi.com.br/api/cep/v2/{cepDigits}";
                var resp = await client.GetAsync(url, ct);
                if (resp.IsSuccessStatusCode)
                {
                    var json = await resp.Content.ReadAsStringAsync(ct);
                    // Uses the default serializer options, which match property names
                    // case-sensitively, so the fields that get filled depend on how
                    // BrasilApiCepDTO maps its properties. Any non-null result counts as found,
                    // even if its fields are empty.
                    var dto = JsonSerializer.Deserialize<BrasilApiCepDTO>(json);
                    if (dto != null)
                    {
                        return new CepLookupDTO
                        {
                            Found = true,
                            Cep = AddressNormalizeHelper.NormalizeZip(dto.Cep),
                            State = UFBrasil.NormalizeUfSigla(dto.State),
                            City = dto.City,
                            District = dto.Neighborhood,
                            CityIbgeCode = dto.CityIbgeCode
                        };
                    }
                }
            }

            // 2) Fallback ViaCEP (usa base dos Correios) — estável e longevo
            //    Endpoint: https://viacep.com.br/ws/{cep}/json/
            {
                var url = $"https://viacep.com.br/ws/{cepDigits}/json/";
                var resp = await client.GetAsync(url, ct);
                if (resp.IsSuccessStatusCode)
                {
                    var json = await resp.Content.ReadAsStringAsync(ct);
                    var dto = JsonSerializer.Deserialize<ViaCepDTO>(json);

                    // ViaCEP answers an unknown CEP with a success status and an "erro" flag, so
                    // the flag is checked as well as the status. Erro == true falls through to
                    // null, while a missing or false flag is accepted.
                    if (dto != null && dto.Erro != true)
                    {
                        return new CepLookupDTO
                        {
                            Found = true,
                            Cep = AddressNormalizeHelper.NormalizeZip(dto.Cep),
                            State = UFBrasil.NormalizeUfSigla(dto.Uf),
                            City = dto.Localidade,
                            District = dto.Bairro,
                            CityIbgeCode = dto.Ibge
                        };
                    }
                }
            }

            // Reached when both providers returned a non-success status, a null deserialization
            // or, for ViaCEP, the erro flag.
            return null;
        }

        /// <summary>
        /// Reverse-geocodes a point with Google, keeping the input coordinates rather than the
        /// result's geometry and fixing Country to "BR". Every exception is caught and reported as
        /// null, including HTTP errors thrown by GetStringAsync, JSON parse failures, missing
        /// properties and cancellation.
        /// </summary>
        public async Task<AddressResultDTO?> ReverseGeocodeGoogleAsync(double lat, double lng, CancellationToken ct)
        {
            try
            {
                var url =
                    $"https://maps.googleapis.com/maps/api/geocode/json?latlng={F(lat)},{F(lng)}&key={_opt.Providers.Google.ApiKey}&language=pt-BR";

                var json = await _http.GetStringAsync(url, ct);
                using var doc = JsonDocument.Parse(json);

                // Google reports errors and empty matches through the status field with HTTP 200.
                // Anything other than OK, such as ZERO_RESULTS, returns null before results is
                // indexed.
                if (!doc.RootElement.TryGetProperty("status", out var st) || st.GetString() != "OK")
                    return null;

                var results = doc.RootElement.GetProperty("results");
                // Indexing an empty results array throws, and the catch turns that into null.
                var first = results[0];

                string cep = "";
                string estado = "";
                string municipio = "";
                string bairro = "";
                string logradouro = "";
                string numero = "";

                var comps = first.GetProperty("address_components");
                // Each component fills the slot of its first matching type in this order. Postal
                // code, state, level-2 area, route and street number are overwritten by later
                // components; locality and sublocality only fill an empty slot. So
                // administrative_area_level_2 wins over locality in either order: locality first
                // is overwritten, and level_2 first blocks locality.
                foreach (var c in comps.EnumerateArray())
                {
                    var compTypes = c.GetProperty("types").EnumerateArray().Select(t => t.GetString()).ToArray();
                    var longName = c.GetProperty("long_name").GetString() ?? "";

                    if (compTypes.Contains("postal_code")) cep = longName;
                    else if (compTypes.Contains("administrative_area_level_1")) estado = longName;
                    else if (compTypes.Contains("administrative_area_level_2")) municipio = longName; // normalmente município
                    else if (compTypes.Contains("locality") && string.IsNullOrEmpty(municipio)) municipio = longName;
                    else if (compTypes.Contains("sublocality") && string.IsNullOrEmpty(bairro)) bairro = longName;
                    else if (compTypes.Contains("route")) logradouro = longName;
                    else if (compTypes.Contains("street_number")) numero = longName;
                }

                // Acuracidade: location_type + tipos gerais
                string? locationType =
                    first.TryGetProperty("geometry", out var g) && g.TryGetProperty("location_type", out var lt)
                        ? lt.GetString()
                        : null;

                var types =
                    first.TryGetProperty("types", out var tEl) && tEl.ValueKind == JsonValueKind.Array
                    ? tEl.EnumerateArray().Select(x => x.GetString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList()
                    : new List<string>();

                var dto = new AddressResultDTO
                {
                    Found = true,
                    Provider = "GOOGLE",
                    Country = "BR",
                    State = UFBrasil.NormalizeUfSigla(estado),
                    City = municipio,
                    District = bairro,
                    Street = logradouro,
                    Number = numero,
                    ZipCode = AddressNormalizeHelper.NormalizeZip(cep),
                    Latitude = lat,
                    Longitude = lng,
                    Types = types.Count > 0 ? types : new List<string> { string.IsNullOrWhiteSpace(numero) ? "route" : "street_address" },
                    MatchType = locationType
                };

                // Uses the same location_type scores as forward Google geocoding, so scores from
                // both paths can be compared.
                dto.Confidence = locationType?.ToUpperInvariant() switch
                {
                    "ROOFTOP" => 0.95,
                    "RANGE_INTERPOLATED" => 0.7,
                    "GEOMETRIC_CENTER" => 0.6,
                    "APPROXIMATE" => 0.45,
                    _ => 0.55
                };

                return dto;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reverse-geocodes with HERE, taking the first item and returning the input coordinates.
        /// Any exception becomes null, including a non-success status thrown by GetStringAsync.
        /// </summary>
        public async Task<AddressResultDTO?> ReverseGeocodeHereAsync(double lat, double lng, CancellationToken ct)
        {
            try
            {
                var url =
                    $"https://revgeocode.search.hereapi.com/v1/revgeocode?at={F(lat)},{F(lng)}&lang=pt-BR&apikey={_opt.Providers.Here.ApiKey}";

                var json = await _http.GetStringAsync(url, ct);
                using var doc = JsonDocument.Parse(json);

                var items = doc.RootElement.GetProperty("items");
                if (items.GetArrayLength() == 0) return null;

                var item = items[0];
                var address = item.GetProperty("address");

                // There is no request to fall back on here, so absent fields become empty strings.
                // stateCode is preferred over state, and a JSON null in either is passed to
                // NormalizeUfSigla as null.
                var dto = new AddressResultDTO
                {
                    Found = true,
                    Provider = "HERE",
                    Country = "BR",
                    Latitude = lat,
                    Longitude = lng,
                    Street = address.TryGetProperty("street", out var s) ? (s.GetString() ?? "") : "",
                    Number = address.TryGetProperty("houseNumber", out var hn) ? (hn.GetString() ?? "") : "",
                    District = address.TryGetProperty("district", out var di) ? (di.GetString() ?? "") : "",
                    City = address.TryGetProperty("city", out var ci) ? (ci.GetString() ?? "") : "",
                    State = UFBrasil.NormalizeUfSigla(
                        address.TryGetProperty("stateCode", out var sc) ? sc.GetString() :
                        address.TryGetProperty("state", out var st) ? st.GetString() : ""
                    ),
                    ZipCode = AddressNormalizeHelper.NormalizeZip(
                        address.TryGetProperty("postalCode", out var pc) ? pc.GetString() : ""
                    ),
                    MatchType = item.TryGetProperty("resultType", out var rt) ? rt.GetString() : null,
                };

                // Checks run in order: a number or a houseNumber match gives street_address, then
                // a street or street match gives route, then locality, else address. For example,
                // resultType street with house number "100" still gives street_address.
                // Confidence, computed next, looks only at the lowercased resultType: houseNumber
                // 0.9, street 0.7, locality 0.5, and 0.6 for anything else or missing.
                dto.Types = new List<string>();
                if (!string.IsNullOrWhiteSpace(dto.Number) || string.Equals(dto.MatchType, "houseNumber", StringComparison.OrdinalIgnoreCase))
                    dto.Types.Add("street_address");
                else if (!string.IsNullOrWhiteSpace(dto.Street) || string.Equals(dto.MatchType, "street", StringComparison.OrdinalIgnoreCase))
                    dto.Types.Add("route");
                else if (string.Equals(dto.MatchType, "locality", StringComparison.OrdinalIgnoreCase))
                    dto.Types.Add("locality");
                else
                    dto.Types.Add("address");

                // confidence simples por tipo
                dto.Confidence = dto.MatchType?.ToLowerInvariant() switch
                {
                    "housenumber" => 0.9,
                    "street" => 0.7,
                    "locality" => 0.5,
                    _ => 0.6
                };

                return dto;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reverse-geocodes with openrouteservice for a single result, reading address parts from
        /// the feature's properties and reusing the forward ORS rules for MatchType and Confidence.
        /// Any exception becomes null.
        /// </summary>
        public async Task<AddressResultDTO?> ReverseGeocodeOrsAsync(double lat, double lng, CancellationToken ct)
        {
            try
            {
                var url =
                    $"https://api.openrouteservice.org/geocode/reverse?api_key={_opt.Providers.Ors.ApiKey}&point.lat={F(lat)}&point.lon={F(lng)}&size=1&lang=pt";

                var json = await _http.GetStringAsync(url, ct);
                using var doc = JsonDocument.Parse(json);

                var features = doc.RootElement.GetProperty("features");
                if (features.GetArrayLength() == 0) return null;

                var feat = features[0];
                var props = feat.GetProperty("properties");

                string? layer = props.TryGetProperty("layer", out var lay) ? lay.GetString() : null;
                string? accuracy = props.TryGetProperty("accuracy", out var acc) ? acc.GetString() : null;
                // A confidence that is not a number throws inside the try, so the whole lookup
                // returns null.
                double? confidence = props.TryGetProperty("confidence", out var conf) ? conf.GetDouble() : (double?)null;

                var dto = new AddressResultDTO
                {
                    Found = true,
                    Provider = "ORS",
                    Country = "BR",
                    Latitude = lat,
                    Longitude = lng,

                    Street = props.TryGetProperty("street", out var st) ? (st.GetString() ?? "") : "",
                    Number = props.TryGetProperty("housenumber", out var hn) ? (hn.GetString() ?? "") : "",
                    District = props.TryGetProperty("neighbourhood", out var nb) ? (nb.GetString() ?? "") : "",
                    City = props.TryGetProperty("locality", out var loc) ? (loc.GetString() ?? "") : "",
                    State = UFBrasil.NormalizeUfSigla(props.TryGetProperty("region", out var reg) ? reg.GetString() : ""),
                    ZipCode = AddressNormalizeHelper.NormalizeZip(props.TryGetProperty("postalcode", out var zp) ? zp.GetString() : "")
                };

                // Unlike the forward ORS mapping, layer locality keeps its own label. Address
                // gives street_address, street gives route, and anything else gives address.
                dto.Types = new List<string>
        {
            string.Equals(layer, "address", StringComparison.OrdinalIgnoreCase) ? "street_address" :
            string.Equals(layer, "street", StringComparison.OrdinalIgnoreCase) ? "route" :
            string.Equals(layer, "locality", StringComparison.OrdinalIgnoreCase) ? "locality" : "address"
        };

                dto.MatchType = accuracy ?? layer ?? "approximate";
                dto.Confidence = confidence ?? (string.Equals(accuracy, "point", StringComparison.OrdinalIgnoreCase) ? 0.85
                                 : (string.Equals(accuracy, "centroid", StringComparison.OrdinalIgnoreCase) ? 0.6 : 0.5));

                return dto;
            }
            catch
            {
                return null;
            }
        }

        // -------------------------
        // Helpers Routes
        // -------------------------
        internal static object BuildWaypoint(AddressResultDTO a)
        {
            // Preferimos placeId quando existir (mais deterministico)
            if (!string.IsNullOrWhiteSpace(a.PlaceId))
            {
                // Builds the Routes v2 waypoint: {placeId} when a PlaceId exists, otherwise
                // {location:{latLng:{latitude,longitude}}}. When PlaceId is blank, callers must
                // ensure both coordinates exist, because .Value on a null Latitude or Longitude
                // throws.
                return new
                {
                    placeId = a.PlaceId
                };
            }

            // Fallback: coords (precisa ter lat/lng)
            return new
            {
                location = new
                {
                    latLng = new
                    {
                        latitude = a.Latitude!.Value,
                        longitude = a.Longitude!.Value
                    }
                }
            };
        }
    }
}
