/*
 * Loads one company's record from the API and shows its name, CNPJ, address and city/state, with a
 * dash for any blank value. Each time the view's Loaded event fires, it takes the company id from
 * the main window and requests `/empresa/{id}` through it. If that request fails, the failure is
 * logged and an error text plus a retry button are shown, and the retry button runs the same load
 * again. The back button hands navigation to the main window. `EmpresaDto` is the shape the
 * response data is read into.
 */
namespace ZaldeLia.Gerenciador.Views
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using ZaldeLia.Core.DTOs.API;
    using ZaldeLia.Gerenciador.Helpers;

    public partial class TelaEmpresa : UserControl
    {
        /// <summary>
        /// Supplies the company id, API access, technical logging and navigation. The constructor
        /// rejects null, so every method can use it without checks.
        /// </summary>
        private readonly MainWindow _main;

        public TelaEmpresa(MainWindow main)
        {
            InitializeComponent();

            _main = main ?? throw new ArgumentNullException(nameof(main));

            // Loaded can fire again if the control is re-added to the visual tree, and each time
            // the data is fetched again.
            Loaded += async (_, _) =>
            {
                await CarregarDadosEmpresaAsync();
            };
        }

        private async Task CarregarDadosEmpresaAsync()
        {
            try
            {
                // Hides the error panel first, so a retry that succeeds does not leave the old
                // message and button on screen.
                TxtErroComunicacao.Visibility = Visibility.Collapsed;
                BtnTentarNovamente.Visibility = Visibility.Collapsed;

                var idEmpresa = _main.ObterIdEmpresa();

                // A zero or negative id only shows a message box and skips the API call. The error
                // panel stays hidden, so no retry is offered for this case.
                if (idEmpresa <= 0)
                {
                    MessageBox.Show(
                        "Empresa inválida para consulta.",
                        "Erro",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);

                    return;
                }

                var resultado = await _main.ApiGetAsync<EmpresaDto>(
                    $"/empresa/{idEmpresa}");

                // A null result gets a message box only and, unlike the failure branch below, no
                // retry button.
                if (resultado == null)
                {
                    MessageBox.Show(
                        "Falha inesperada: resposta nula da API.",
                        "Erro",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);

                    return;
                }

                // Failure flag or missing data is logged with the numeric status and error text.
                // For example, a 404 is logged as "HTTP 404 | <error>", and an operator message
                // with the retry button is shown.
                if (!resultado.Success || resultado.Data == null)
                {
                    _main.RegistrarErroTecnico(
                        "Carregar dados da empresa",
                        null,
                        $"HTTP {(int)resultado.StatusCode} | {resultado.Error}");

                    TxtErroComunicacao.Text =
                        "Não foi possível carregar os dados da empresa.\n\n" +
                        GerenciadorErrorHelper.MensagemOperador(
                            resultado.StatusCode,
                            resultado.Error,
                            null);

                    TxtErroComunicacao.Visibility = Visibility.Visible;
                    BtnTentarNovamente.Visibility = Visibility.Visible;

                    return;
                }

                var empresa = resultado.Data;

                if (TxtNomeFantasia != null)
                {
                    TxtNomeFantasia.Text =
                        ValorOuTraco(empresa.NomeFantasia);
                }

                if (TxtCnpj != null)
                {
                    TxtCnpj.Text =
                        ValorOuTraco(empresa.Cnpj);
                }

                if (TxtEndereco != null)
                {
                    // Keeps only non-blank parts, trims them and joins them with a comma. For
                    // example, Endereco "Rua A ", Numero null and Bairro "Centro" give "Rua A,
                    // Centro". All parts blank give "", which ValorOuTraco turns into a dash.
                    var endereco = string.Join(
                        ", ",
                        new[]
                        {
                            empresa.Endereco,
                            empresa.Numero,
                            empresa.Bairro
                        }
                        .Where(v => !string.IsNullOrWhiteSpace(v))
                        .Select(v => v!.Trim()));

                    TxtEndereco.Text =
                        ValorOuTraco(endereco);
                }

                if (TxtLocalizacao != null)
                {
                    // Same filtering, with a slash separator. Cidade "Campinas" and Uf "SP" give
                    // "Campinas / SP", and only Uf set gives "SP".
                    var localizacao = string.Join(
                        " / ",
                        new[]
                        {
                            empresa.Cidade,
                            empresa.Uf
                        }
                        .Where(v => !string.IsNullOrWhiteSpace(v))
                        .Select(v => v!.Trim()));

                    TxtLocalizacao.Text =
                        ValorOuTraco(localizacao);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the API call, is logged with the
                // exception itself. It then reaches the same error panel, using the default status
                // code (0) and passing the exception to build the message.
                _main.RegistrarErroTecnico(
                    "Carregar dados da empresa",
                    ex);

                TxtErroComunicacao.Text =
                    "Não foi possível carregar os dados da empresa.\n\n" +
                    GerenciadorErrorHelper.MensagemOperador(
                        default(HttpStatusCode),
                        null,
                        ex);

                TxtErroComunicacao.Visibility = Visibility.Visible;
                BtnTentarNovamente.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns an em dash for null, empty or whitespace input, and the trimmed text otherwise.
        /// </summary>
        private static string ValorOuTraco(string? valor)
        {
            return string.IsNullOrWhiteSpace(valor)
                ? "—"
                : valor.Trim();
        }

        /// <summary>
        /// Async void is required by the event signature. CarregarDadosEmpresaAsync catches its own
        /// exceptions, so none escape here.
        /// </summary>
        private async void BtnTentarNovamente_Click(
            object sender,
            RoutedEventArgs e)
        {
            await CarregarDadosEmpresaAsync();
        }

        private void BtnVoltar_Click(
            object sender,
            RoutedEventArgs e)
        {
            _main.AbrirInicio();
        }
    }

    /// <summary>
    /// Id is the only non-nullable member and is not read by the view. Every text field may be
    /// null, which the view handles with ValorOuTraco.
    /// </summary>
    public sealed class EmpresaDto
    {
        public int Id { get; set; }

        public string? NomeFantasia { get; set; }

        public string? Cnpj { get; set; }

        public string? Endereco { get; set; }

        public string? Numero { get; set; }

        public string? Bairro { get; set; }

        public string? Cidade { get; set; }

        public string? Uf { get; set; }
    }
}
