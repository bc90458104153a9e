/*
 * WPF screen that lists a company's cash registers, edits or creates one, activates or inactivates
 * it, and can bind one register to this computer. The binding is kept as the register's code under
 * the key CaixaId in a JSON file whose path comes from the main window. Data comes from
 * EmpresaCaixaApi into _caixas, which is the combo's item source. Picking an item in the combo
 * fills the form and sets _caixaAtual, the record being edited. After a successful save,
 * inactivation or activation, the list is reloaded and the matching item is selected again.
 * ReiniciarServicoAutomation is called only when the stored binding actually changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Gerenciador.Views;

public partial class TelaCaixa : UserControl
{
    private readonly MainWindow _main;
    private readonly EmpresaCaixaApi _empresaCaixaApi;

    /// <summary>
    /// Filled in place on each load, so the combo keeps the same list instance as its source.
    /// </summary>
    private readonly List<EmpresaCaixa> _caixas = new();
    /// <summary>
    /// Null means the form is creating a new register, so the save payload gets Id 0.
    /// </summary>
    private EmpresaCaixa? _caixaAtual;

    public TelaCaixa(MainWindow main)
    {
        InitializeComponent();

        _main = main;
        _empresaCaixaApi = new EmpresaCaixaApi(_main.GetApi());

        // Fire-and-forget: the load runs on its own until its first await. The form is cleared
        // right after, so the load can still check the 'use on this computer' box when it
        // finishes.
        _ = CarregarCaixasAsync();
        LimparFormulario();
    }

    /// <summary>
    /// With the drop-down closed, wheel input goes to the enclosing ScrollViewer, so the page
    /// scrolls instead of the selection changing. For example, one notch up (Delta 120) moves an
    /// offset of 300 to 180.
    /// </summary>
    private void ComboBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
        if (sender is not ComboBox cb)
            return;

        if (cb.IsDropDownOpen)
            return;

        var parent = FindParentScrollViewer(cb);
        if (parent is null)
            return;

        e.Handled = true;
        parent.ScrollToVerticalOffset(parent.VerticalOffset - e.Delta);
    }

    /// <summary>
    /// Walks up the visual tree starting at the given element itself, so a ScrollViewer passed in
    /// is returned as is.
    /// </summary>
    private static System.Windows.Controls.ScrollViewer? FindParentScrollViewer(DependencyObject? child)
    {
        while (child is not null)
        {
            if (child is System.Windows.Controls.ScrollViewer sv)
                return sv;

            child = System.Windows.Media.VisualTreeHelper.GetParent(child);
        }

        return null;
    }

    private async Task CarregarCaixasAsync()
    {
        try
        {
            var idEmpresa = _main.ObterIdEmpresa();
            if (idEmpresa <= 0)
            {
                MessageBox.Show("Empresa não identificada.");
                return;
            }

            var result = await _empresaCaixaApi.ListarAsync(idEmpresa);

            // The list is cleared before the success check, so a failed query leaves the combo
            // empty.
            _caixas.Clear();
            if (result.Success && result.Data != null)
            {
                _caixas.AddRange(result.Data
                    .OrderBy(x => x.Ordem)
                    .ThenBy(x => x.Nome));
            }

            // Setting the source to null first makes the combo re-read the same List, which gives
            // no change notifications.
            CmbCaixas.ItemsSource = null;
            CmbCaixas.ItemsSource = _caixas;

            // If the stored code matches a loaded register (case-insensitive), it is preselected.
            // That fires SelectionChanged, which fills the form.
            var caixaIdConfig = LerCaixaIdAtualDoConfig();

            if (!string.IsNullOrWhiteSpace(caixaIdConfig))
            {
                var caixaDoConfig = _caixas.FirstOrDefault(x =>
                    string.Equals(x.Codigo, caixaIdConfig, StringComparison.OrdinalIgnoreCase));

                if (caixaDoConfig != null)
                {
                    CmbCaixas.SelectedItem = caixaDoConfig;
                    ChkUsarNesteComputador.IsChecked = true;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Erro ao carregar caixas: " + ex.Message);
        }
    }

    private void LimparFormulario()
    {
        _caixaAtual = null;

        TxtTituloDados.Text = "NOVO CAIXA";
        TxtCodigo.Text = string.Empty;
        TxtNome.Text = string.Empty;
        TxtOrdem.Text = "0";
        ChkAtivo.IsChecked = true;
        ChkUsaAutomation.IsChecked = true;
        ChkUsarNesteComputador.IsChecked = false;

        // A new register has no Id, so neither status button applies.
        BtnInativar.Visibility = Visibility.Collapsed;
        BtnAtivar.Visibility = Visibility.Collapsed;
    }

    private void PreencherFormulario(EmpresaCaixa caixa)
    {
        _caixaAtual = caixa;

        TxtTituloDados.Text = "EDITAR CAIXA";
        TxtCodigo.Text = caixa.Codigo;
        TxtNome.Text = caixa.Nome;
        TxtOrdem.Text = caixa.Ordem.ToString();
        ChkAtivo.IsChecked = caixa.Ativo;
        ChkUsaAutomation.IsChecked = caixa.UsaAutomation;

        // The box is checked only when this register's code matches the non-blank stored code.
        var caixaIdConfig = LerCaixaIdAtualDoConfig();
        ChkUsarNesteComputador.IsChecked =
            !string.IsNullOrWhiteSpace(caixaIdConfig) &&
            string.Equals(caixa.Codigo, caixaIdConfig, StringComparison.OrdinalIgnoreCase);

        BtnInativar.Visibility = caixa.Ativo ? Visibility.Visible : Visibility.Collapsed;
        BtnAtivar.Visibility = caixa.Ativo ? Visibility.Collapsed : Visibility.Visible;
    }

    private void BtnNovo_Click(object sender, RoutedEventArgs e)
    {
        // SelectionChanged ignores a null selection, so the form has to be cleared here
        // explicitly.
        CmbCaixas.SelectedItem = null;
        LimparFormulario();
    }

    private void CmbCaixas_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // A null selection, such as during a reload, leaves the form as it is.
        if (CmbCaixas.SelectedItem is EmpresaCaixa caixa)
        {
            PreencherFormulario(caixa);
        }
    }

    private async void BtnSalvar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var idEmpresa = _main.ObterIdEmpresa();
            if (idEmpresa <= 0)
            {
                MessageBox.Show("Empresa não identificada.");
                return;
            }

            var codigo = (TxtCodigo.Text ?? "").Trim();
            var nome = (TxtNome.Text ?? "").Trim();

            if (string.IsNullOrWhiteSpace(codigo))
            {
                MessageBox.Show("Informe o código do caixa.");
                return;
            }

            if (string.IsNullOrWhiteSpace(nome))
            {
                MessageBox.Show("Informe o nome do caixa.");
                return;
            }

            // Text that does not parse, such as 'abc', or an empty field saves order 0.
            if (!int.TryParse(TxtOrdem.Text, out var ordem))
                ordem = 0;

            var payload = new EmpresaCaixaSalvarDto
            {
                Id = _caixaAtual?.Id ?? 0,
                IdEmpresa = idEmpresa,
                Codigo = codigo,
                Nome = nome,
                Ordem = ordem,
                Ativo = ChkAtivo.IsChecked == true,
                UsaAutomation = ChkUsaAutomation.IsChecked == true
            };

            var result = await _empresaCaixaApi.SalvarAsync(payload);

            // A save succeeds only with transport success, a body and Status 0. The error shown is
            // the server's message if there is one, then the transport error, then a generic text.
            if (!result.Success || result.Data == null || result.Data.Status != 0)
            {
                MessageBox.Show(result.Data?.Message ?? result.Error ?? "Erro ao salvar caixa.");
                return;
            }

            // The binding is compared with the trimmed code just saved. With the box checked,
            // config 'CX01' and code 'CX02', 'CX02' is written and a restart follows. With the box
            // unchecked, the config is cleared only if it holds this code, so another register's
            // binding is left alone.
            var caixaIdAntes = LerCaixaIdAtualDoConfig();
            var usarNesteComputador = ChkUsarNesteComputador.IsChecked == true;

            var atualizarConfigServico = false;

            if (usarNesteComputador)
            {
                if (!string.Equals(caixaIdAntes, payload.Codigo, StringComparison.OrdinalIgnoreCase))
                {
                    SalvarCaixaIdNoConfig(payload.Codigo);
                    atualizarConfigServico = true;
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(caixaIdAntes) &&
                    string.Equals(caixaIdAntes, payload.Codigo, StringComparison.OrdinalIgnoreCase))
                {
                    SalvarCaixaIdNoConfig(string.Empty);
                    atualizarConfigServico = true;
                }
            }

            // só mexe no serviço se a tela Caixa realmente alterou a vinculação
            if (atualizarConfigServico)
            {
                _main.ReiniciarServicoAutomation();
            }

            // A reload brings new instances, so the saved register is found again by code and
            // selected, which refills the form.
            await CarregarCaixasAsync();

            var criado = _caixas.FirstOrDefault(x =>
                string.Equals(x.Codigo, payload.Codigo, StringComparison.OrdinalIgnoreCase));

            if (criado != null)
            {
                CmbCaixas.SelectedItem = criado;
            }

            MessageBox.Show("Caixa salvo com sucesso.");
        }
        catch (Exception ex)
        {
            MessageBox.Show("Erro ao salvar caixa: " + ex.Message);
        }
    }

    private async void BtnInativar_Click(object sender, RoutedEventArgs e)
    {
        if (_caixaAtual == null)
            return;

        try
        {
            // Captured before the reload, which can select the configured register and replace
            // _caixaAtual through SelectionChanged.
            var codigoInativado = _caixaAtual.Codigo;
            var result = await _empresaCaixaApi.InativarAsync(_caixaAtual.Id);

            if (!result.Success || result.Data == null || result.Data.Status != 0)
            {
                MessageBox.Show(result.Data?.Message ?? result.Error ?? "Erro ao inativar caixa.");
                return;
            }

            await CarregarCaixasAsync();

            // An inactivated register cannot stay bound to this computer, so a matching binding is
            // cleared and the service restarted.
            var caixaVinculado = LerCaixaIdAtualDoConfig();
            if (!string.IsNullOrWhiteSpace(caixaVinculado) &&
                string.Equals(caixaVinculado, codigoInativado, StringComparison.OrdinalIgnoreCase))
            {
                SalvarCaixaIdNoConfig(string.Empty);
                _main.ReiniciarServicoAutomation();
            }

            // Clears the form even if the reload selected an item, leaving the screen in 'new'
            // mode.
            LimparFormulario();
            MessageBox.Show("Caixa inativado com sucesso.");
        }
        catch (Exception ex)
        {
            MessageBox.Show("Erro ao inativar caixa: " + ex.Message);
        }
    }
    
    private async void BtnAtivar_Click(object sender, RoutedEventArgs e)
    {
        if (_caixaAtual == null)
            return;

        try
        {
            // Kept because the reload can change _caixaAtual. After the reload the register is
            // found again by Id.
            var idCaixa = _caixaAtual.Id;
            var result = await _empresaCaixaApi.AtivarAsync(idCaixa);

            if (!result.Success || result.Data == null || result.Data.Status != 0)
            {
                MessageBox.Show(result.Data?.Message ?? result.Error ?? "Erro ao ativar caixa.");
                return;
            }

            await CarregarCaixasAsync();

            var caixaAtualizado = _caixas.FirstOrDefault(x => x.Id == idCaixa);
            if (caixaAtualizado != null)
            {
                CmbCaixas.SelectedItem = caixaAtualizado;
            }

            MessageBox.Show("Caixa ativado com sucesso.");
        }
        catch (Exception ex)
        {
            MessageBox.Show("Erro ao ativar caixa: " + ex.Message);
        }
    }

    private void BtnVoltar_Click(object sender, RoutedEventArgs e)
    {
        _main.AbrirInicio();
    }

    private string GetConfigPath()
    {
        return _main.ObterCaminhoConfigServico();
    }

    /// <summary>
    /// Returns an empty, trimmed-safe string for a missing file, a root that is not an object, a
    /// missing key, or any read or parse failure.
    /// </summary>
    private string LerCaixaIdAtualDoConfig()
    {
        try
        {
            var path = GetConfigPath();
            if (!File.Exists(path))
                return string.Empty;

            var json = File.ReadAllText(path);
            var raiz = JsonNode.Parse(json)?.AsObject();
            if (raiz == null)
                return string.Empty;

            // A non-string CaixaId value throws here and ends in the catch, giving an empty
            // result.
            return (raiz["CaixaId"]?.GetValue<string>() ?? "").Trim();
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Read-modify-write: other keys in the file are kept and only CaixaId is replaced. Errors are
    /// not caught here, so they reach the caller's handler.
    /// </summary>
    private void SalvarCaixaIdNoConfig(string caixaId)
    {
        var path = GetConfigPath();
        // Creates the folder so the write below does not fail when it is missing.
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);

        JsonObject raiz;
        if (File.Exists(path))
        {
            var json = File.ReadAllText(path);
            // A blank file is treated as an empty object instead of failing to parse.
            raiz = (JsonNode.Parse(string.IsNullOrWhiteSpace(json) ? "{}" : json)?.AsObject()) ?? new JsonObject();
        }
        else
        {
            raiz = new JsonObject();
        }

        raiz["CaixaId"] = caixaId ?? string.Empty;

        File.WriteAllText(
            path,
            raiz.ToJsonString(new JsonSerializerOptions { WriteIndented = true })
        );
    }
}
