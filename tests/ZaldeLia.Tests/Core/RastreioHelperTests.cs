/*
 * Runs RastreioHelper against the class fixture's services for geocoding with the three providers,
 * the distance calls, reverse geocoding and the CEP look-up. A key is configured for each
 * provider. Each test compares the providers' answers with one another and checks that unknown
 * input gives null.
 */
using Microsoft.Extensions.Options;
using ZaldeLia.Core.Config;
using ZaldeLia.Core.DTOs.Rastreio;
using ZaldeLia.Core.Helpers.Rastreio;

namespace ZaldeLia.Tests.Core;

public class RastreioHelperTests(ServicosExternosDeTeste servicos) : IClassFixture<ServicosExternosDeTeste>
{
    /// <summary>
    /// Every provider gets a non-empty key.
    /// </summary>
    private readonly RastreioHelper _rastreio = new(servicos, Options.Create(new RastreioOptions
    {
        Providers = { Here = { ApiKey = "k" }, Google = { ApiKey = "k" }, Ors = { ApiKey = "k" } }
    }));

    // State typed as a name and the CEP with its dash: both come back normalised.
    private static AddressRequestDTO Paulista => new()
    {
        Country = "BR", State = "são paulo", City = "São Paulo", District = "Bela Vista", Street = "Avenida Paulista", Number = "1000", ZipCode = "01310-100"
    };

    private static AddressRequestDTO BelaCruz => new()
    {
        Country = "BR", State = "CE", City = "Bela Cruz", District = "Centro", Street = "Rua São José", Number = "100", ZipCode = "62570000"
    };

    [Fact]
    public async Task Os_tres_geocodificadores_acham_o_endereco_e_endereco_desconhecido_da_null()
    {
        var achados = new[]
        {
            await _rastreio.GeocodeHereAsync(Paulista, default),
            await _rastreio.GeocodeGoogleAsync(Paulista, default),
            await _rastreio.GeocodeOrsAsync(Paulista, default)
        };

        // The providers report their names in upper case, in the order called.
        Assert.Equal(new[] { "HERE", "GOOGLE", "ORS" }, achados.Select(a => a!.Provider));
        foreach (var a in achados)
        {
            Assert.True(a!.Found);
            Assert.Equal("SP", a.State);
            // The CEP comes back as digits only, and the state as its two-letter code.
            Assert.Equal("01310100", a.ZipCode);
            Assert.Equal(-23.56, a.Latitude!.Value, 2);
            Assert.Equal(-46.65, a.Longitude!.Value, 2);
            Assert.Contains("street_address", a.Types);
        }
        // Google and ORS must build the same NormalizedKey for the same address.
        Assert.Equal(achados[1]!.NormalizedKey, achados[2]!.NormalizedKey);

        var nada = new AddressRequestDTO { Country = "BR", State = "AM", City = "Nenhures", Street = "Rua Inexistente" };
        // An address the services do not know gives null rather than a result marked not found.
        Assert.Null(await _rastreio.GeocodeHereAsync(nada, default));
        Assert.Null(await _rastreio.GeocodeGoogleAsync(nada, default));
    }

    [Fact]
    public async Task As_distancias_dos_provedores_concordam_e_o_modo_conta()
    {
        var o = await _rastreio.GeocodeHereAsync(Paulista, default);
        var d = await _rastreio.GeocodeHereAsync(BelaCruz, default);

        // Google is asked for walking, and the other three for driving.
        var here = await _rastreio.DistanceHereAsync(o!, d!, "driving", default);
        var googleAPe = await _rastreio.DistanceGoogleAsync(o!, d!, "walking", default);
        var rotas = await _rastreio.DistanceGoogleRoutesAsync(o!, d!, "driving", default);
        var ors = await _rastreio.DistanceOrsAsync(o!, d!, "driving", default);

        Assert.InRange(here!.DistanceKm, 2500, 4000);
        // Precision 0 compares the kilometres rounded to whole numbers.
        Assert.Equal(here.DistanceKm, googleAPe!.DistanceKm, 0);
        Assert.Equal(here.DistanceKm, rotas!.Best!.DistanceKm, 0);
        Assert.Equal(here.DistanceKm, ors!.DistanceKm, 0);
        Assert.Equal(here.DurationMin, ors.DurationMin, 0);
        // The walking time must be more than three times the driving time.
        Assert.True(googleAPe.DurationMin > 3 * here.DurationMin);
        // The result records the origin by its NormalizedKey.
        Assert.Equal(o!.NormalizedKey, here.OriginKey);
        // RequestJson keeps the body sent, where "driving" became DRIVE.
        Assert.Contains("\"travelMode\":\"DRIVE\"", rotas.RequestJson);

        // A point with neither PlaceId nor coordinates is refused before any request.
        Assert.Null(await _rastreio.DistanceGoogleRoutesAsync(o, new AddressResultDTO(), "driving", default));
    }

    [Fact]
    public async Task O_endereco_reverso_vem_igual_dos_tres_e_no_mar_nao_vem()
    {
        var achados = new[]
        {
            await _rastreio.ReverseGeocodeGoogleAsync(-3.0505, -40.1705, default),
            await _rastreio.ReverseGeocodeHereAsync(-3.0505, -40.1705, default),
            await _rastreio.ReverseGeocodeOrsAsync(-3.0505, -40.1705, default)
        };

        foreach (var a in achados)
        {
            Assert.Equal("Rua São José", a!.Street);
            Assert.Equal("Centro", a.District);
            Assert.Equal("Bela Cruz", a.City);
            Assert.Equal("CE", a.State);
            Assert.Equal("62570000", a.ZipCode);
            Assert.False(string.IsNullOrEmpty(a.Number));
        }

        // A point at (0, 0) gives null from each provider.
        Assert.Null(await _rastreio.ReverseGeocodeGoogleAsync(0, 0, default));
        Assert.Null(await _rastreio.ReverseGeocodeHereAsync(0, 0, default));
        Assert.Null(await _rastreio.ReverseGeocodeOrsAsync(0, 0, default));
    }

    [Fact]
    public async Task Cep_e_achado_mesmo_sem_o_zero_inicial_e_cep_desconhecido_da_null()
    {
        // The CEP is accepted with a dash and returned as digits.
        var belaCruz = await _rastreio.LookupCepAsync("62570-000", default);
        Assert.Equal(("62570000", "CE", "Bela Cruz", "2302008"), (belaCruz!.Cep, belaCruz.State, belaCruz.City, belaCruz.CityIbgeCode));

        // Seven digits are padded with a leading zero to 01310100.
        var paulista = await _rastreio.LookupCepAsync("1310100", default);
        Assert.Equal(("01310100", "SP", "São Paulo", "Bela Vista"), (paulista!.Cep, paulista.State, paulista.City, paulista.Neighborhood));

        Assert.Null(await _rastreio.LookupCepAsync("99999999", default));
    }
}
