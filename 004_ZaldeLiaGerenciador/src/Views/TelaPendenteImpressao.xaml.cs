/*
 * Shows the orders waiting for printing from two sources: the .json file names in a fixed local
 * folder, which are listed and counted, and a count fetched from the API for the company the main
 * window returns. Both are reloaded on every Loaded event and again after a successful resend. The
 * resend button posts the typed order number to a reprocess endpoint and reports each outcome in a
 * message box.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using System.Windows;
using System.Windows.Controls;

namespace ZaldeLia.Gerenciador.Views
{
    public partial class TelaPendenteImpressao : UserControl
    {
        /// <summary>
        /// Only *.json files directly in this folder are listed; a missing folder is not an error
        /// and gives an empty list with a count of 0.
        /// </summary>
        private const string PastaPendentes = @"C:\ZALDELIA\pedidos\Pendente_Impressao";
        private readonly MainWindow _main;

        public TelaPendenteImpressao(MainWindow main)
        {
            InitializeComponent();
            _main = main;
            // CarregarAsync clears the list before filling it, so repeated Loaded events rebuild
            // the list instead of duplicating entries.
            Loaded += async (_, __) => await CarregarAsync();
        }

        private async Task CarregarAsync()
        {
            try
            {
                lstPendentes.Items.Clear();
                int totalPasta = 0;

                if (Directory.Exists(PastaPendentes))
                {
                    var files = Directory.GetFiles(PastaPendentes, "*.json");
                    totalPasta = files.Length;
                    foreach (var file in files)
                        lstPendentes.Items.Add(Path.GetFileName(file));
                }

                lblTotalPasta.Text = totalPasta.ToString();
                // Visibility and the badge follow the folder list only, not the API count, and are
                // set before the await, so they update even while the count is still pending.
                AtualizarEstadoLista();

                int idEmpresa = _main.ObterIdEmpresa();

                // Busca total real de PendenteImpressao no banco
                int totalBanco = await ContarPendentesBancoAsync(idEmpresa, status: 1);
                // ContarPendentesBancoAsync returns 0 on any failure, so a 0 here can mean either
                // no pending orders or an unreachable API.
                lblTotalBanco.Text = totalBanco.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao carregar pendentes:\n" + ex.Message,
                    "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void AtualizarEstadoLista()
        {
            // Example: 0 items shows the empty panel, hides the list and reads "0 pendentes"; 1
            // item reads "1 pendente"; 3 items read "3 pendentes".
            var total = lstPendentes.Items.Count;
            PainelSemPendentes.Visibility = total == 0 ? Visibility.Visible : Visibility.Collapsed;
            lstPendentes.Visibility = total > 0 ? Visibility.Visible : Visibility.Collapsed;
            TxtBadgePendentesTela.Text = total == 1 ? "1 pendente" : $"{total} pendentes";
        }

        private async Task<int> ContarPendentesBancoAsync(int idEmpresa, int status)
        {
            try
            {
                // With status 1 and company 7 the query is "pedido/contar?status=1&idEmpresa=7".
                var query = $"pedido/contar?" + $"status={status}&" + $"idEmpresa={idEmpresa}";
                var response = await _main.ApiGetAsync<int>(query);
                if (!response.Success)
                    return 0;

                return response.Data;
            }
            catch { return 0; }
        }

        private async void BtnReenviar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Input is trimmed first, so " 42 " is accepted as 42; empty or non-numeric text,
                // 0 and negatives stop here with a warning.
                if (!long.TryParse(txtNumeroPedido.Text?.Trim(), out var numeroPedido) || numeroPedido <= 0)
                {
                    MessageBox.Show(
                        "Informe um número de pedido válido.",
                        "Atenção",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return;
                }

                int idEmpresa = _main.ObterIdEmpresa();
                // For order 42 and company 7 this gives "pedido/42/reprocessar?idEmpresa=7".
                var endpoint = $"pedido/{numeroPedido}/reprocessar?idEmpresa={idEmpresa}";

                var response = await _main.ApiPostNoBodyAsync<PadraoResponse>(endpoint);

                // A failed call or an empty body is reported with the HTTP code and error text; a
                // body whose Sucesso is false is a separate refusal, handled below.
                if (!response.Success || response.Data == null)
                {
                    MessageBox.Show(
                        $"Falha ao reenviar pedido. HTTP {(int)response.StatusCode}\n" +
                        $"{response.Error}",
                        "Erro",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }

                var result = response.Data;

                if (result.Sucesso)
                {
                    MessageBox.Show(
                        "Pedido marcado para reprocessamento com sucesso.",
                        "OK",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);

                    await CarregarAsync();
                }
                else
                {
                    // Falls back to a generic text when the server sends no message.
                    MessageBox.Show(
                        string.IsNullOrWhiteSpace(result.Mensagem)
                            ? "Não foi possível reprocessar."
                            : result.Mensagem,
                        "Atenção",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Erro ao reenviar pedido:\n" + ex.Message,
                    "Erro",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }


        private void BtnVoltar_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirInicio();
        }

    }

    /// <summary>
    /// Body of the reprocess response: Sucesso picks the branch, and Mensagem is shown only when
    /// Sucesso is false.
    /// </summary>
    public sealed class PadraoResponse
    {
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
    }
}
