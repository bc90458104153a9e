/*
 * Checks the address helpers offline, step by step. Request DTOs are built from a company or a
 * customer address, text is normalised, a delivery-fee rule is matched, and coordinates are
 * rescaled. A map place's fields are copied into the order address view model. The second test
 * checks CEP and neighbourhood against the class fixture's services, which CepCoherenceValidator
 * reaches through its static Http property and RastreioHelper through the fixture passed to it.
 */
using Microsoft.Extensions.Options;
using ZaldeLia.Core.Config;
using ZaldeLia.Core.DTOs.Rastreio;
using ZaldeLia.Core.Helpers.Endereco;
using ZaldeLia.Core.Helpers.EnderecoHelper;
using ZaldeLia.Core.Helpers.Rastreio;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Tests.Core;

public class EnderecoHelpersTests(ServicosExternosDeTeste servicos) : IClassFixture<ServicosExternosDeTeste>
{
    [Fact]
    public void Endereco_e_montado_normalizado_casado_com_a_regra_e_as_coordenadas_corrigidas()
    {
        var empresa = new EmpresaContratante { Uf = "CE", Cidade = "Bela Cruz", Bairro = "Centro", Endereco = "Rua São José", Numero = "10", Cep = "62570-000" };
        // The CEP loses its dash and the country is set to "BR".
        var req = EnderecoBuildHelper.FromEmpresa(empresa)!;
        Assert.Equal(("BR", "CE", "Rua São José", "62570000"), (req.Country, req.State, req.Street, req.ZipCode));
        empresa.EnderecoCache = new EnderecoCache { State = "SP", City = "São Paulo", ZipCode = "01310-100" };
        // Once EnderecoCache is set, its state and CEP win over the company's own fields.
        var doCache = EnderecoBuildHelper.FromEmpresa(empresa)!;
        Assert.Equal(("BR", "SP", "01310100"), (doCache.Country, doCache.State, doCache.ZipCode));
        // With no neighbourhood, no request is built and null comes back; the customer case below
        // behaves the same way.
        Assert.Null(EnderecoBuildHelper.FromEmpresa(new EmpresaContratante { Uf = "CE", Cidade = "Bela Cruz", Endereco = "Rua X" }));
        Assert.Equal("Centro", EnderecoBuildHelper.FromCliente(new EnderecoPedidoDTO { Estado = "CE", Cidade = "Bela Cruz", Bairro = "Centro", Rua = "Rua A" })!.District);
        Assert.Null(EnderecoBuildHelper.FromCliente(new EnderecoPedidoDTO { Estado = "CE", Cidade = "Bela Cruz", Rua = "Rua A" }));

        Assert.Equal("SAO JOAO", EnderecoNormalizeHelper.Normalizar("  são joão"));
        Assert.Equal("62570000", EnderecoNormalizeHelper.Digits("62.570-000"));

        var regra = new TaxaEntregaRegra { Cep = "6257-", Cidade = "Bela Cruz", Bairro = "Centro", Rua = "São José" };
        // Only the street differs between these two calls: a different street still matches, and
        // the second value drops from 1114 to 114.
        Assert.Equal((true, 1114, 4), TaxaEnderecoMatcher.MatchEnderecoRegra(regra, "62570000", "BELA CRUZ", "CENTRO", "RUA SAO JOSE"));
        Assert.Equal((true, 114, 4), TaxaEnderecoMatcher.MatchEnderecoRegra(regra, "62570000", "BELA CRUZ", "CENTRO", "RUA OUTRA"));
        Assert.False(TaxaEnderecoMatcher.MatchEnderecoRegra(regra, "60000000", "BELA CRUZ", "CENTRO", "").match);
        Assert.False(TaxaEnderecoMatcher.MatchEnderecoRegra(regra, "62570000", "MARCO", "CENTRO", "").match);
        Assert.Equal("por_endereco | CEP:6257- | CID:Bela Cruz | BAI:Centro | RUA:São José", TaxaEnderecoMatcher.MontarOrigemEndereco(regra));

        // Values are kept to six decimal places.
        Assert.Equal(-3.049371m, CoordenadaHelper.Normalizar(-3.0493714m, true));
        // Whole numbers are rescaled into degrees, as -3123456 becomes -3.123456. A longitude of
        // -4.5 comes out as -45, and a latitude of 120 comes out as null.
        Assert.Equal(-3.123456m, CoordenadaHelper.Normalizar(-3123456m, true));
        Assert.Equal(-40.171628m, CoordenadaHelper.Normalizar(-401716283m, false));
        Assert.Equal(-45m, CoordenadaHelper.Normalizar(-4.5m, false));
        Assert.Null(CoordenadaHelper.Normalizar(120m, true));
        Assert.Null(CoordenadaHelper.Normalizar(null, true));

        var vm = new ModalPedidoEnderecoViewModel();
        EnderecoCanonico.PreencherCanonicoDePlace(vm, new PlaceDetailsCatalog { Route = "Rua São José", StreetNumber = " ", Neighborhood = null, Sublocality = "Centro", Lat = -3.05, Source = "HERE", IsVerified = false });
        // A blank street number becomes null, the missing neighbourhood is taken from Sublocality,
        // and IsVerified is expected true even though the place carries false.
        Assert.Equal(("Rua São José", null, "Centro", -3.05m, null, "HERE", true), (vm.EnderecoCanonico, vm.NumeroCanonico, vm.BairroCanonico, vm.Latitude, vm.Longitude, vm.Provider, vm.IsVerified));
    }

    [Fact]
    public async Task Bairro_e_cep_sao_conferidos_pelos_servicos_de_cep()
    {
        // A static property, so it must be set before any ValidateAsync call.
        CepCoherenceValidator.Http = servicos.CreateClient("");
        var rastreio = new RastreioHelper(servicos, Options.Create(new RastreioOptions()));

        // The tuple is (ok, error, city, state). City and state come back as the CEP service
        // spells them.
        Assert.Equal((true, null, "Fortaleza", "CE"), await CepCoherenceValidator.ValidateAsync("60165-121", "fortaleza", "ce", default));
        // A city that disagrees with the CEP fails but still reports the CEP's city and state.
        var errado = await CepCoherenceValidator.ValidateAsync("60165121", "Bela Cruz", "CE", default);
        Assert.False(errado.ok);
        Assert.Equal(("Fortaleza", "CE"), (errado.cidadeFinal, errado.ufFinal));
        Assert.Equal((false, "CEP inválido. Use 8 dígitos.", null, null), await CepCoherenceValidator.ValidateAsync("6016", "Fortaleza", "CE", default));
        // "11111111" has eight digits but is still rejected with its own message.
        Assert.Equal((false, "CEP inválido.", null, null), await CepCoherenceValidator.ValidateAsync("11111111", "Fortaleza", "CE", default));
        Assert.False((await CepCoherenceValidator.ValidateAsync("99999999", "Fortaleza", "CE", default)).ok);
        Assert.Equal((true, null, "Bela Cruz", "CE"), await CepCoherenceValidator.ValidateAsync("62570000", "BELA CRUZ", "ce", default));

        // The neighbourhood comes from the CEP look-up when the map gave none.
        async Task<(bool, string?)> ConsultarCep(string cep, CancellationToken ct)
        {
            var r = await rastreio.LookupCepAsync(cep, ct);
            return (r != null, r?.Neighborhood);
        }
        // The gibberish "asdf" is replaced with the neighbourhood from the CEP look-up.
        Assert.Equal((true, "Bela Vista", null), await BairroValidator.ValidateAndCompleteAsync("asdf", null, null, "01310100", ConsultarCep, default));
        Assert.Equal((true, "Alto são Francisco", null), await BairroValidator.ValidateAndCompleteAsync("x", "ALTO SÃO FRANCISCO", "Sé", "62570000", ConsultarCep, default));
        // When the CEP is unknown there is no neighbourhood to fall back on, so the check fails.
        Assert.False((await BairroValidator.ValidateAndCompleteAsync("asdf", null, null, "99999999", ConsultarCep, default)).ok);
        Assert.True(BairroValidator.IsGibberish("kkkk"));
        // Extra spaces are collapsed, and the words are recased with "do" left in lower case.
        Assert.Equal("Vila do Mar", BairroValidator.Sanitize("  VILA   DO  MAR "));
    }
}
