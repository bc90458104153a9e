// Stand-in for the outside web services Core calls (RastreioHelper, CepCoherenceValidator): Google
// Geocoding, Distance Matrix and Routes; HERE geocode, reverse geocode and routing; openrouteservice
// geocode, reverse geocode and directions; BrasilAPI CEP v2 and ViaCEP. Same paths and answer shapes,
// on any host, computed from the sample table of TabelaEnderecos.cs: distances are great-circle
// distance times a road factor, durations that distance at an average speed for the travel mode.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace ZaldeLia.Stubs.ServicosExternos;

public static class Program
{
    public static Task Main(string[] args) => ServidorServicosExternos.Criar(args).RunAsync();
}

public static class ServidorServicosExternos
{
    // Average speeds in km/h for each travel mode, by the names each service takes.
    private static readonly Dictionary<string, double> ModosGoogle = new() { ["driving"] = 30, ["walking"] = 5, ["bicycling"] = 15 };
    private static readonly Dictionary<string, double> ModosRoutes = new() { ["DRIVE"] = 30, ["WALK"] = 5, ["BICYCLE"] = 15, ["TWO_WHEELER"] = 35 };
    private static readonly Dictionary<string, double> ModosHere = new() { ["car"] = 30, ["pedestrian"] = 5, ["bicycle"] = 15, ["scooter"] = 35, ["truck"] = 25 };
    private static readonly Dictionary<string, double> PerfisOrs = new() { ["driving-car"] = 30, ["driving-hgv"] = 25, ["cycling-regular"] = 15, ["foot-walking"] = 5 };

    public static WebApplication Criar(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();

        // ---------------- Google ----------------
        app.MapGet("/maps/api/geocode/json", (HttpRequest r) =>
        {
            // No key parameter is read, so requests without one succeed here, while Google's
            // Geocoding API answers REQUEST_DENIED when the key is missing.
            string? address = r.Query["address"], latlng = r.Query["latlng"];
            Endereco? e;
            if (!string.IsNullOrWhiteSpace(address)) e = TabelaEnderecos.Geocodificar(address);
            else if (Coordenada(latlng, false) is (double lat, double lng)) e = TabelaEnderecos.Reverso(lat, lng);
            else return Results.Json(new { results = Array.Empty<object>(), status = "INVALID_REQUEST" });

            return e == null
                ? Results.Json(new { results = Array.Empty<object>(), status = "ZERO_RESULTS" })
                : Results.Json(new { results = new[] { GoogleResultado(e) }, status = "OK" });
        });

        app.MapGet("/maps/api/distancematrix/json", (HttpRequest r) =>
        {
            string origins = r.Query["origins"].ToString(), destinations = r.Query["destinations"].ToString();
            string mode = string.IsNullOrEmpty(r.Query["mode"]) ? "driving" : r.Query["mode"].ToString();
            // Only the driving, walking and bicycling modes are known here, so mode=transit gets
            // INVALID_REQUEST, although the Distance Matrix API accepts transit.
            if (origins.Length == 0 || destinations.Length == 0 || !ModosGoogle.ContainsKey(mode))
                return Results.Json(new { destination_addresses = Array.Empty<string>(), origin_addresses = Array.Empty<string>(), rows = Array.Empty<object>(), status = "INVALID_REQUEST" });

            var o = origins.Split('|').Select(PontoGoogle).ToList();
            var d = destinations.Split('|').Select(PontoGoogle).ToList();
            var rows = o.Select(po => new
            {
                elements = d.Select(pd =>
                {
                    if (po == null || pd == null) return (object)new { status = "NOT_FOUND" };
                    var (m, s) = TabelaEnderecos.Rota(po.Lat, po.Lng, pd.Lat, pd.Lng, ModosGoogle[mode]);
                    return new
                    {
                        distance = new { text = TextoDistancia(m), value = (long)Math.Round(m) },
                        duration = new { text = TextoDuracao(s), value = (long)Math.Round(s) },
                        status = "OK",
                    };
                }).ToList(),
            }).ToList();

            return Results.Json(new
            {
                destination_addresses = d.Select(p => p == null ? "" : Rotulo(p)).ToList(),
                origin_addresses = o.Select(p => p == null ? "" : Rotulo(p)).ToList(),
                rows,
                status = "OK",
            });
        });

        app.MapPost("/directions/v2:computeRoutes", async (HttpRequest r) =>
        {
            // Only the field mask header is checked; the X-Goog-Api-Key header is never read,
            // while the Routes API rejects a request that carries no key.
            string? mask = r.Headers["X-Goog-FieldMask"];
            if (string.IsNullOrWhiteSpace(mask))
                return ErroGoogle("FieldMask is a required parameter.");

            JsonNode? body;
            try { body = await JsonNode.ParseAsync(r.Body); }
            catch (System.Text.Json.JsonException) { return ErroGoogle("Invalid JSON payload received."); }

            // An {"address": …} waypoint makes Waypoint return null and the request fail as an
            // invalid origin or destination, while the Routes API geocodes such waypoints itself.
            var o = Waypoint(body?["origin"]);
            var d = Waypoint(body?["destination"]);
            string travelMode = body?["travelMode"]?.GetValue<string>() ?? "DRIVE";
            if (o == null || d == null) return ErroGoogle("Invalid origin or destination.");
            // TRANSIT is not in ModosRoutes and is rejected here, though the Routes API accepts
            // it.
            if (!ModosRoutes.ContainsKey(travelMode))
                return ErroGoogle($"Invalid value at 'travel_mode' ({travelMode}).");

            var (m, s) = TabelaEnderecos.Rota(o.Value.Lat, o.Value.Lng, d.Value.Lat, d.Value.Lng, ModosRoutes[travelMode]);
            JsonNode LatLng((double Lat, double Lng) p) => new JsonObject { ["latLng"] = new JsonObject { ["latitude"] = p.Lat, ["longitude"] = p.Lng } };
            var polyline = new JsonObject { ["encodedPolyline"] = Polyline(o.Value, d.Value) };
            long metros = (long)Math.Round(m);
            string duracao = $"{(long)Math.Round(s)}s";

            var route = new JsonObject
            {
                ["distanceMeters"] = metros,
                ["duration"] = duracao,
                ["staticDuration"] = duracao,
                ["polyline"] = polyline.DeepClone(),
                ["legs"] = new JsonArray(new JsonObject
                {
                    ["distanceMeters"] = metros,
                    ["duration"] = duracao,
                    ["staticDuration"] = duracao,
                    ["polyline"] = polyline.DeepClone(),
                    ["startLocation"] = LatLng(o.Value),
                    ["endLocation"] = LatLng(d.Value),
                    ["steps"] = new JsonArray(new JsonObject
                    {
                        ["distanceMeters"] = metros,
                        ["staticDuration"] = duracao,
                        ["polyline"] = polyline.DeepClone(),
                        ["startLocation"] = LatLng(o.Value),
                        ["endLocation"] = LatLng(d.Value),
                    }),
                }),
            };

            var resposta = new JsonObject { ["routes"] = new JsonArray(route) };
            var caminhos = mask.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Split('.')).ToList();
            return Results.Content((Mascara(resposta, caminhos) ?? new JsonObject()).ToJsonString(), "application/json");
        });

        // ---------------- HERE ----------------
        app.MapGet("/v1/geocode", (HttpRequest r) =>
        {
            // The apiKey parameter is never read, unlike HERE's geocoder, which refuses requests
            // without a valid key.
            string? q = r.Query["q"];
            if (string.IsNullOrWhiteSpace(q)) return ErroHere("Illegal input for parameter 'q'");
            var e = TabelaEnderecos.Geocodificar(q);
            // Each answer holds at most one item, the single row the table lookup gives, whereas
            // HERE's geocoder can return several candidates up to its limit.
            return Results.Json(new { items = e == null ? Array.Empty<object>() : new[] { HereItem(e) } });
        });

        app.MapGet("/v1/revgeocode", (HttpRequest r) =>
        {
            if (Coordenada(r.Query["at"], false) is not (double lat, double lng)) return ErroHere("Illegal input for parameter 'at'");
            var e = TabelaEnderecos.Reverso(lat, lng);
            return Results.Json(new { items = e == null ? Array.Empty<object>() : new[] { HereItem(e, reverso: true) } });
        });

        app.MapGet("/v8/routes", (HttpRequest r) =>
        {
            string mode = r.Query["transportMode"].ToString();
            if (!ModosHere.ContainsKey(mode))
                return ErroHere("Illegal input for parameter 'transportMode'");
            if (Coordenada(r.Query["origin"], false) is not (double oLat, double oLng)) return ErroHere("Illegal input for parameter 'origin'");
            if (Coordenada(r.Query["destination"], false) is not (double dLat, double dLng)) return ErroHere("Illegal input for parameter 'destination'");

            var (m, s) = TabelaEnderecos.Rota(oLat, oLng, dLat, dLng, ModosHere[mode]);
            // The summary is always sent, with or without a return parameter, while HERE routing
            // v8 includes a section summary only when return asks for it.
            var summary = new { duration = (long)Math.Round(s), length = (long)Math.Round(m), baseDuration = (long)Math.Round(s) };
            return Results.Json(new
            {
                routes = new[]
                {
                    new
                    {
                        id = Guid.NewGuid().ToString(),
                        sections = new[]
                        {
                            new
                            {
                                id = Guid.NewGuid().ToString(),
                                type = mode == "pedestrian" ? "pedestrian" : "vehicle",
                                departure = new { place = new { type = "place", location = new { lat = oLat, lng = oLng } } },
                                arrival = new { place = new { type = "place", location = new { lat = dLat, lng = dLng } } },
                                summary,
                                transport = new { mode },
                            },
                        },
                    },
                },
            });
        });

        // ---------------- openrouteservice ----------------
        app.MapGet("/geocode/search", (HttpRequest r) =>
        {
            string? text = r.Query["text"];
            if (string.IsNullOrWhiteSpace(text)) return ErroOrs("'text' parameter is required");
            // The api_key parameter is ignored, and at most one feature comes back, unlike
            // openrouteservice, which needs a key and can return several matches.
            var e = TabelaEnderecos.Geocodificar(text);
            return Results.Json(new { type = "FeatureCollection", features = e == null ? Array.Empty<object>() : new[] { OrsFeature(e, reverso: false) } });
        });

        app.MapGet("/geocode/reverse", (HttpRequest r) =>
        {
            if (!Numero(r.Query["point.lat"], out var lat) || !Numero(r.Query["point.lon"], out var lng) || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
                return ErroOrs("'point.lat' and 'point.lon' parameters are required");
            var e = TabelaEnderecos.Reverso(lat, lng);
            return Results.Json(new { type = "FeatureCollection", features = e == null ? Array.Empty<object>() : new[] { OrsFeature(e, reverso: true) } });
        });

        app.MapGet("/v2/directions/{profile}", (string profile, HttpRequest r) =>
        {
            if (!PerfisOrs.ContainsKey(profile)) return ErroOrs($"Unknown profile '{profile}'", 404);
            if (Coordenada(r.Query["start"], true) is not (double oLat, double oLng)) return ErroOrs("Parameter 'start' has incorrect value or format.");
            if (Coordenada(r.Query["end"], true) is not (double dLat, double dLng)) return ErroOrs("Parameter 'end' has incorrect value or format.");

            var (m, s) = TabelaEnderecos.Rota(oLat, oLng, dLat, dLng, PerfisOrs[profile]);
            double dist = Math.Round(m, 1), dur = Math.Round(s, 1);
            var bbox = new[] { Math.Min(oLng, dLng), Math.Min(oLat, dLat), Math.Max(oLng, dLng), Math.Max(oLat, dLat) };
            return Results.Json(new
            {
                type = "FeatureCollection",
                bbox,
                features = new[]
                {
                    new
                    {
                        bbox,
                        type = "Feature",
                        properties = new
                        {
                            segments = new[] { new { distance = dist, duration = dur } },
                            summary = new { distance = dist, duration = dur },
                            way_points = new[] { 0, 1 },
                        },
                        geometry = new { coordinates = new[] { new[] { oLng, oLat }, new[] { dLng, dLat } }, type = "LineString" },
                    },
                },
                metadata = new { query = new { coordinates = new[] { new[] { oLng, oLat }, new[] { dLng, dLat } }, profile, format = "json" } },
            });
        });

        // ---------------- BrasilAPI and ViaCEP ----------------
        app.MapGet("/api/cep/v2/{cep}", (string cep) =>
        {
            if (cep.Length != 8 || !cep.All(char.IsDigit))
                return Results.Json(new { name = "CepPromiseError", message = "CEP deve conter exatamente 8 caracteres.", type = "validation_error" }, statusCode: 400);
            var e = TabelaEnderecos.PorCep(cep);
            if (e == null)
                return Results.Json(new { name = "CepPromiseError", message = "Todos os serviços de CEP retornaram erro.", type = "service_error" }, statusCode: 404);
            // The answer has no service or location fields, both of which BrasilAPI's CEP v2
            // answer includes.
            return Results.Json(new { cep, state = e.Uf, city = e.Cidade, neighborhood = e.Bairro, street = e.Rua, city_ibge = e.Ibge });
        });

        app.MapGet("/ws/{cep}/json", (string cep) =>
        {
            if (cep.Length != 8 || !cep.All(char.IsDigit)) return Results.BadRequest();
            var e = TabelaEnderecos.PorCep(cep);
            if (e == null) return Results.Json(new { erro = true });
            // The answer carries only these fields; ViaCEP's answer also has others, such as ddd
            // and siafi, which are absent here.
            return Results.Json(new { cep = e.CepFormatado, logradouro = e.Rua, complemento = "", bairro = e.Bairro, localidade = e.Cidade, uf = e.Uf, ibge = e.Ibge });
        });

        return app;
    }

    // ---------------- answers ----------------

    private static object GoogleResultado(Endereco e)
    {
        var componentes = new List<object>();
        void Componente(string valor, string curto, params string[] types)
        {
            if (valor.Length > 0) componentes.Add(new { long_name = valor, short_name = curto, types });
        }
        Componente(e.Numero, e.Numero, "street_number");
        Componente(e.Rua, e.Rua, "route");
        Componente(e.Bairro, e.Bairro, "political", "sublocality", "sublocality_level_1");
        Componente(e.Cidade, e.Cidade, "administrative_area_level_2", "political");
        Componente(e.Estado, e.Uf, "administrative_area_level_1", "political");
        Componente("Brasil", "BR", "country", "political");
        Componente(e.CepFormatado, e.CepFormatado, "postal_code");

        return new
        {
            address_components = componentes,
            formatted_address = Rotulo(e),
            geometry = new
            {
                location = new { lat = e.Lat, lng = e.Lng },
                location_type = e.Nivel switch { Nivel.Numero => "RANGE_INTERPOLATED", Nivel.Rua => "GEOMETRIC_CENTER", _ => "APPROXIMATE" },
            },
            place_id = PlaceId(e.Lat, e.Lng),
            types = e.Nivel switch
            {
                Nivel.Numero => new[] { "street_address" },
                Nivel.Rua => new[] { "route" },
                Nivel.Bairro => new[] { "political", "sublocality", "sublocality_level_1" },
                Nivel.Cidade => new[] { "administrative_area_level_2", "political" },
                _ => new[] { "postal_code" },
            },
        };
    }

    private static object HereItem(Endereco e, bool reverso = false)
    {
        var item = Campos(
            ("title", Rotulo(e)),
            ("id", PlaceId(e.Lat, e.Lng)),
            ("resultType", e.Nivel switch { Nivel.Numero => "houseNumber", Nivel.Rua => "street", Nivel.Cep => "postalCodePoint", _ => "locality" }),
            ("localityType", e.Nivel switch { Nivel.Bairro => "district", Nivel.Cidade => "city", _ => null }),
            ("address", Campos(
                ("label", Rotulo(e)), ("countryCode", "BRA"), ("countryName", "Brasil"), ("stateCode", e.Uf), ("state", e.Estado),
                ("city", e.Cidade), ("district", e.Bairro), ("street", e.Rua), ("postalCode", e.CepFormatado), ("houseNumber", e.Numero))),
            ("position", new { lat = e.Lat, lng = e.Lng }));
        if (reverso) item["distance"] = (long)Math.Round(e.DistanciaM);
        return item;
    }

    private static object OrsFeature(Endereco e, bool reverso)
    {
        string layer = e.Nivel switch { Nivel.Numero => "address", Nivel.Rua => "street", Nivel.Bairro => "neighbourhood", Nivel.Cidade => "locality", _ => "postalcode" };
        // Reverse: confidence falls with the distance to the point; forward: with how little was matched.
        double confianca = reverso
            ? e.DistanciaM switch { < 1 => 1.0, < 10 => 0.9, < 100 => 0.8, < 250 => 0.7, < 1000 => 0.5, _ => 0.3 }
            : e.Nivel switch { Nivel.Numero => 1.0, Nivel.Rua => 0.8, Nivel.Cidade => 0.5, _ => 0.6 };
        string nome = e.Nivel switch
        {
            Nivel.Numero => $"{e.Rua}, {e.Numero}",
            Nivel.Rua => e.Rua,
            Nivel.Bairro => e.Bairro,
            Nivel.Cidade => e.Cidade,
            _ => e.CepFormatado,
        };
        string id = PlaceId(e.Lat, e.Lng);

        var props = Campos(
            ("id", id), ("gid", $"zl:{layer}:{id}"), ("layer", layer), ("source", "zl"), ("name", nome),
            ("housenumber", e.Numero), ("street", e.Rua), ("postalcode", e.CepFormatado), ("confidence", confianca),
            ("distance", reverso ? Math.Round(e.DistanciaM / 1000, 3) : null),
            ("accuracy", e.Nivel == Nivel.Numero ? "point" : "centroid"),
            ("country", "Brasil"), ("country_a", "BRA"), ("region", e.Estado), ("region_a", e.Uf),
            ("locality", e.Cidade), ("neighbourhood", e.Bairro), ("label", Rotulo(e)));

        return new { type = "Feature", geometry = new { type = "Point", coordinates = new[] { e.Lng, e.Lat } }, properties = props };
    }

    /// <summary>"Rua, número - Bairro, Cidade - UF, CEP, Brasil", leaving out what is empty.</summary>
    private static string Rotulo(Endereco e)
    {
        static string Juntar(string sep, params string[] partes) => string.Join(sep, partes.Where(p => p.Length > 0));
        return Juntar(", ", Juntar(" - ", Juntar(", ", e.Rua, e.Numero), e.Bairro), Juntar(" - ", e.Cidade, e.Uf), e.CepFormatado, "Brasil");
    }

    /// <summary>An object with the given fields, leaving out null and empty values as the services do.</summary>
    private static Dictionary<string, object?> Campos(params (string Nome, object? Valor)[] campos)
        => campos.Where(c => c.Valor is not null && !(c.Valor is string s && s.Length == 0))
                 .ToDictionary(c => c.Nome, c => c.Valor);

    private static IResult ErroGoogle(string mensagem)
        => Results.Json(new { error = new { code = 400, message = mensagem, status = "INVALID_ARGUMENT" } }, statusCode: 400);

    private static IResult ErroHere(string titulo)
        => Results.Json(new { status = 400, title = titulo, code = "E605001", cause = titulo, action = "" }, statusCode: 400);

    private static IResult ErroOrs(string mensagem, int status = 400)
        => Results.Json(new { error = new { code = status == 404 ? 2006 : 2003, message = mensagem } }, statusCode: status);

    // ---------------- inputs ----------------

    private static bool Numero(string? s, out double v)
        => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) && double.IsFinite(v);

    /// <summary>"lat,lng" (or "lng,lat" where <paramref name="lngPrimeiro"/>), within the valid ranges.</summary>
    private static (double Lat, double Lng)? Coordenada(string? texto, bool lngPrimeiro)
    {
        var partes = (texto ?? "").Split(',');
        if (partes.Length != 2 || !Numero(partes[0], out var a) || !Numero(partes[1], out var b)) return null;
        var (lat, lng) = lngPrimeiro ? (b, a) : (a, b);
        return Math.Abs(lat) <= 90 && Math.Abs(lng) <= 180 ? (lat, lng) : null;
    }

    /// <summary>A Distance Matrix origin or destination: coordinates, or an address looked up in the table.</summary>
    private static Endereco? PontoGoogle(string texto)
    {
        if (Coordenada(texto, false) is (double lat, double lng))
        {
            var perto = TabelaEnderecos.Reverso(lat, lng);
            return perto != null
                ? perto with { Lat = lat, Lng = lng }
                : new Endereco(Nivel.Cidade, lat, lng, "", "", "", "", "", "", "", "");
        }
        return TabelaEnderecos.Geocodificar(texto);
    }

    /// <summary>A Routes API waypoint: {"placeId": …} or {"location": {"latLng": {"latitude", "longitude"}}}.</summary>
    private static (double Lat, double Lng)? Waypoint(JsonNode? w)
    {
        try
        {
            if (w?["placeId"]?.GetValue<string>() is string placeId)
                return DePlaceId(placeId);
            var latLng = w?["location"]?["latLng"];
            if (latLng?["latitude"] is JsonNode la && latLng["longitude"] is JsonNode lo)
            {
                double lat = la.GetValue<double>(), lng = lo.GetValue<double>();
                return Math.Abs(lat) <= 90 && Math.Abs(lng) <= 180 ? (lat, lng) : null;
            }
        }
        catch (Exception ex) when (ex is InvalidOperationException or FormatException)
        {
        }
        return null;
    }

    // A place id carries its own coordinates, so the Routes API can route from the ids the geocoders give.
    private static string PlaceId(double lat, double lng)
        => "ZL" + Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Create(CultureInfo.InvariantCulture, $"{lat:R},{lng:R}")))
            .TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static (double, double)? DePlaceId(string placeId)
    {
        // Only ids made by PlaceId, which carry their own coordinates, are understood; a real
        // Google place id yields null, so the Routes endpoint rejects it as an invalid waypoint.
        if (!placeId.StartsWith("ZL", StringComparison.Ordinal)) return null;
        var b64 = placeId[2..].Replace('-', '+').Replace('_', '/');
        b64 = b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=');
        return Coordenada(Encoding.UTF8.GetString(Convert.FromBase64String(b64)), false);
    }

    // ---------------- helpers ----------------

    private static string TextoDistancia(double metros)
        => metros < 1000 ? $"{Math.Round(metros)} m" : (metros / 1000).ToString("0.#", CultureInfo.GetCultureInfo("pt-BR")) + " km";

    private static string TextoDuracao(double segundos)
    {
        long min = Math.Max(1, (long)Math.Round(segundos / 60));
        return min < 60 ? $"{min} min" : $"{min / 60} h {min % 60} min";
    }

    /// <summary>Google's encoded polyline of the given points.</summary>
    private static string Polyline(params (double Lat, double Lng)[] pontos)
    {
        var sb = new StringBuilder();
        long antLat = 0, antLng = 0;
        void Codificar(long v)
        {
            v = v < 0 ? ~(v << 1) : v << 1;
            while (v >= 0x20)
            {
                sb.Append((char)((0x20 | (v & 0x1f)) + 63));
                v >>= 5;
            }
            sb.Append((char)(v + 63));
        }
        foreach (var (lat, lng) in pontos)
        {
            long la = (long)Math.Round(lat * 1e5), ln = (long)Math.Round(lng * 1e5);
            Codificar(la - antLat);
            Codificar(ln - antLng);
            (antLat, antLng) = (la, ln);
        }
        return sb.ToString();
    }

    /// <summary>Keeps only the fields named by the field mask (paths such as "routes.legs.steps", or "*").</summary>
    private static JsonNode? Mascara(JsonNode? no, List<string[]> caminhos)
    {
        if (caminhos.Any(c => c.Length == 0 || (c.Length == 1 && c[0] == "*"))) return no?.DeepClone();
        switch (no)
        {
            case JsonArray arr:
                return new JsonArray(arr.Select(x => Mascara(x, caminhos)).ToArray());
            case JsonObject obj:
                var saida = new JsonObject();
                foreach (var (nome, valor) in obj)
                {
                    var resto = caminhos.Where(c => c[0] == nome || c[0] == "*").Select(c => c[1..]).ToList();
                    if (resto.Count == 0) continue;
                    var filtrado = Mascara(valor, resto);
                    if (filtrado is not null and not JsonObject { Count: 0 }) saida[nome] = filtrado;
                }
                return saida;
            default:
                return null;
        }
    }
}
