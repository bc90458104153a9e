/*
 * Shows the orders waiting to be printed and lets the user ask the server to reprocess one. It
 * lists the `.json` file names found in a fixed local folder and shows that count, then asks the
 * API how many such orders the database holds for the current company. Loading runs on each Loaded
 * event and again after a successful reprocess request. The folder count and the database count
 * are shown side by side and never compared.
 */
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Core.DTOs.Pedido;
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ZaldeLia.Gerenciador.Views;

public partial class TelaPendenteImpressao : UserControl
{
    /// <summary>
    /// Only `.json` files directly inside this folder are listed, because `Directory.GetFiles` with
    /// a pattern searches just the top directory.
    /// </summary>
    private const string PastaPendentes = @"C:\ZALDELIA\pedidos\Pendente_Impressao";
    private readonly MainWindow _main;

    public TelaPendenteImpressao(MainWindow main)
    {
        InitializeComponent();
        _main = main;

        // Loaded can fire more than once, for example when the control is placed in the tree
        // again, and each time the list is rebuilt from scratch.
        Loaded += async (_, _) => await CarregarAsync();
    }

    private async Task CarregarAsync()
    {
        try
        {
            // Clearing first keeps repeated loads from adding the same file names twice.
            lstPendentes.Items.Clear();

            int totalPasta = 0;
            // A missing folder is not an error: the count stays 0 and the empty-state panel is
            // shown.
            if (Directory.Exists(PastaPendentes))
            {
                var arquivos = Directory.GetFiles(PastaPendentes, "*.json");
                totalPasta = arquivos.Length;

                foreach (var file in arquivos)
                    lstPendentes.Items.Add(Path.GetFileName(file));
            }

            lblTotalPasta.Text = totalPasta.ToString();
            // Every file found was added to the list, so the badge count set here equals
            // `totalPasta`.
            AtualizarEstadoLista();

            var idEmpresa = _main.ObterIdEmpresa();
            // The database count is requested only after the folder list is on screen, so a slow
            // API does not hold back the local view. Status 1 is passed as is.
            var totalBanco = await ContarPendentesBancoAsync(idEmpresa, 1);
            lblTotalBanco.Text = totalBanco.ToString();
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Erro ao carregar pendentes:\n{ex.Message}", "Erro",
                MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void AtualizarEstadoLista()
    {
        // For example, 0 items shows the empty panel, hides the list and reads "0 pendentes",
        // while 1 item reads "1 pendente".
        int total = lstPendentes.Items.Count;

        PainelSemPendentes.Visibility = total == 0 ? Visibility.Visible : Visibility.Collapsed;
        lstPendentes.Visibility = total > 0 ? Visibility.Visible : Visibility.Collapsed;

        TxtBadgePendentesTela.Text = total == 1 ? "1 pendente" : $"{total} pendentes";
    }

    /// <summary>
    /// A reported failure and a thrown exception both give 0, so a 0 on screen cannot tell "none
    /// pending" from "API unreachable".
    /// </summary>
    private async Task<int> ContarPendentesBancoAsync(int idEmpresa, int status)
    {
        try
        {
            var url = $"pedido/contar?status={status}&idEmpresa={idEmpresa}";
            var result = await _main.ApiGetAsync<int>(url);

            if (!result.Success)
                return 0;

            return result.Data;
        }
        catch
        {
            return 0;
        }
    }

    private async void BtnReenviar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Empty, non-numeric, zero and negative input are rejected, while " 1234 " is trimmed
            // and accepted as 1234.
            if (!long.TryParse(txtNumeroPedido.Text?.Trim(), out long numeroPedido) || numeroPedido <= 0)
            {
                MessageBox.Show("Informe um número de pedido válido.", "Atenção",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var idEmpresa = _main.ObterIdEmpresa();
            var url = $"pedido/{numeroPedido}/reprocessar?idEmpresa={idEmpresa}";

            var resultado = await _main.ApiPostNoBodyAsync<PadraoResponse>(url);

            // There are two failure levels: a failed call or an empty body shows the HTTP status
            // and error, while a body with `Sucesso` false shows the server's message.
            if (!resultado.Success || resultado.Data is null)
            {
                MessageBox.Show(
                    $"Falha ao reenviar pedido. HTTP {(int)resultado.StatusCode}\n{resultado.Error}",
                    "Erro",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            if (resultado.Data.Sucesso)
            {
                MessageBox.Show("Pedido marcado para reprocessamento com sucesso.", "OK",
                    MessageBoxButton.OK, MessageBoxImage.Information);

                // The list is reloaded only when the server accepted the request.
                await CarregarAsync();
            }
            else
            {
                MessageBox.Show(
                    string.IsNullOrWhiteSpace(resultado.Data.Mensagem)
                        ? "Não foi possível reprocessar."
                        : resultado.Data.Mensagem,
                    "Atenção",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Erro ao reenviar pedido:\n{ex.Message}", "Erro",
                MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void BtnVoltar_Click(object sender, RoutedEventArgs e) =>
        _main.AbrirInicio();
}

/// <summary>
/// Body read from the reprocess call: `Sucesso` says whether it was accepted, and `Mensagem` is
/// shown on refusal, with a fixed text used when it is blank.
/// </summary>
public sealed class PadraoResponse
{
    public bool Sucesso { get; set; }
    public string? Mensagem { get; set; }
}
