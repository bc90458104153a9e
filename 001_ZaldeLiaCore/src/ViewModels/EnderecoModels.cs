/*
 * Enums for how an address was entered, its mode, the service type and the promotion kind.
 */
using System.ComponentModel.DataAnnotations;
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Core.ViewModels
{
    /// <summary>
    /// Desconhecido is 0, the enum's default value.
    /// </summary>
    public enum EnderecoInputTipo { Desconhecido = 0, Autocomplete, PinMapa, Digitado, Manual }

    public enum ModoEndereco { Google = 1, Manual = 2 }

    public enum TipoAtendimento { Entrega = 1, Retirada = 2, ConsumoLocal = 3 }

    public enum TipoPromocaoVM { Percentual = 1, ValorFixo = 2 }
}
