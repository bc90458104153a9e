/*
 * Backs a WPF settings screen for receipt printing. It fills the printer, paper-width and
 * print-mode combos, then selects the values read from a JSON config file under the app folder,
 * and on save writes the edited values back into that same file and restarts a Windows service.
 * The test button builds a fixed sample order and fetches a receipt template through the host
 * MainWindow's API helper, falling back to a built-in ops-based delta. It renders the order to PDF
 * files in a fixed folder and sends them to the chosen printer by one of three modes. Load and
 * save apply the same clamping rules for widths, margins and DPI, so values round-trip unchanged
 * once inside their ranges.
 */
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Core.Helpers;
using ZaldeLia.Core.Helpers.Comprovante;
using ZaldeLia.Gerenciador.Helpers;

using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
namespace ZaldeLia.Gerenciador.Views
{
    public partial class TelaConfiguracoes : UserControl
    {
        /// <summary>
        /// Host window: supplies the logged-in company id, the typed API GET helper, the
        /// floating-launcher toggle and navigation back to the start screen.
        /// </summary>
        private readonly MainWindow _main;

        /// <summary>
        /// The only paper widths the screen offers. Loading snaps any other saved width to the
        /// nearest of these, and saving replaces any other width with 58.
        /// </summary>
        private readonly List<int> _tamanhosBobina = new() { 58, 80 };

        private readonly List<string> _debugTemplateTeste = new();

        /// <summary>
        /// Order matters: index 0 is the default whenever nothing valid is saved or selected. The
        /// strings must match the names ImprimirPdf compares against, ignoring case, or printing
        /// throws.
        /// </summary>
        private readonly List<string> _modosImpressao = new()
        {
            "SumatraPDF",
            "PrintDocumentPdf",
            "PrintDocumentPdfLivre",
        };

        public TelaConfiguracoes(MainWindow main)
        {
            InitializeComponent();
            _main = main;

            // QuestPDF license (ok chamar mesmo no teste; mas aqui fica central)
            try
            {
                // Set before any PDF is rendered, because the test print calls
                // ComprovanteHelper.GerarPdfBytes, which draws on the QuestPDF namespaces imported
                // here. A failure is swallowed so the screen still opens.
                QuestPDF.Settings.License = QuestPDF.Infrastructure.LicenseType.Community;
            }
            catch
            {
                // ignora
            }

            // The lists must be filled first: CarregarConfiguracoes checks the saved printer
            // against cbImpressora.ItemsSource and selects width and mode strings that must
            // already be items. The two AtualizarEstado calls run last so the cards reflect the
            // loaded checkbox values even if no Changed event reached its handler.
            CarregarImpressoras();
            CarregarTamanhosBobina();
            CarregarModosImpressao();
            CarregarConfiguracoes();
            AtualizarEstadoImpressao();
            AtualizarEstadoLauncherFlutuante();
        }

        private void ChkImpressaoAtiva_Changed(object sender, RoutedEventArgs e)
        {
            // Checked/Unchecked can fire while the control is still being built from XAML, before
            // the named elements are usable, so the handler waits until initialization has
            // finished.
            if (!IsInitialized)
                return;

            AtualizarEstadoImpressao();
        }

        /// <summary>
        /// Only enables or disables the dependent controls; it leaves chkSegundaVia and
        /// chkComandaDiaria checked as they were, so BtnSalvar still writes their values while
        /// printing is off.
        /// </summary>
        private void AtualizarEstadoImpressao()
        {
            var ativo = chkImpressaoAtiva.IsChecked == true;

            // Turning automatic printing off disables the whole configuration panel and the test
            // button, so no test print can start while printing is inactive.
            PainelConfiguracaoImpressao.IsEnabled = ativo;
            chkSegundaVia.IsEnabled = ativo;
            chkComandaDiaria.IsEnabled = ativo;
            BtnTeste.IsEnabled = ativo;

            TxtStatusImpressaoAutomatica.Text = ativo ? "ATIVO" : "INATIVO";
            if (ativo)
            {
                CardImpressaoAutomatica.Background = (Brush)new BrushConverter().ConvertFrom("#FFF8F8");
                CardImpressaoAutomatica.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#FECACA");
                BadgeImpressaoAutomatica.Background = (Brush)new BrushConverter().ConvertFrom("#FEECEC");
                TxtStatusImpressaoAutomatica.Foreground = (Brush)FindResource("PrimaryBrush");
            }
            else
            {
                CardImpressaoAutomatica.Background = (Brush)new BrushConverter().ConvertFrom("#F9FAFB");
                CardImpressaoAutomatica.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#EAECF0");
                BadgeImpressaoAutomatica.Background = (Brush)new BrushConverter().ConvertFrom("#F2F4F7");
                TxtStatusImpressaoAutomatica.Foreground = (Brush)new BrushConverter().ConvertFrom("#667085");
            }
        }

        private void ChkLauncherFlutuante_Changed(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized)
                return;

            AtualizarEstadoLauncherFlutuante();
        }

        private void AtualizarEstadoLauncherFlutuante()
        {
            var ativo = chkLauncherFlutuanteAtivo.IsChecked == true;

            TxtStatusLauncherFlutuante.Text = ativo ? "ATIVO" : "INATIVO";

            if (ativo)
            {
                BadgeLauncherFlutuante.Background = new SolidColorBrush(Color.FromRgb(254, 236, 236));
                TxtStatusLauncherFlutuante.Foreground = (Brush)FindResource("PrimaryBrush");
            }
            else
            {
                BadgeLauncherFlutuante.Background = new SolidColorBrush(Color.FromRgb(242, 244, 247));
                TxtStatusLauncherFlutuante.Foreground = new SolidColorBrush(Color.FromRgb(102, 112, 133));
            }
        }

        private void ComboBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Keeps the screen scrollable when the pointer rests on a closed combo. Without this,
            // the wheel would change the combo's selection instead of moving the page.
            if (sender is not ComboBox combo)
                return;

            // Só redireciona o scroll quando o dropdown está fechado —
            // assim o usuário pode rolar a tela sobre o combo sem alterar o valor.
            if (combo.IsDropDownOpen)
                return;

            var scrollViewer = FindParentScrollViewer(combo);
            if (scrollViewer is null) return;

            // Marking the event handled stops the ComboBox from also acting on the wheel.
            // Subtracting Delta makes a forward roll, which has a positive Delta, lower the
            // offset, so the page moves up.
            e.Handled = true;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// Walks the visual tree upward and returns the nearest ScrollViewer ancestor, or null when
        /// the combo sits in no scrolling container, in which case the wheel is left to the combo.
        /// </summary>
        private static ScrollViewer FindParentScrollViewer(DependencyObject child)
        {
            var parent = System.Windows.Media.VisualTreeHelper.GetParent(child);
            while (parent is not null)
            {
                if (parent is ScrollViewer sv)
                    return sv;
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        private void CarregarTamanhosBobina()
        {
            // Items are display strings such as "58 mm". ParseMmFromCombo later strips the "mm" to
            // get the number back, so the format must stay "<number> mm".
            cbLarguraBobina.ItemsSource = _tamanhosBobina.Select(mm => $"{mm} mm").ToList();
            cbLarguraBobina.SelectedItem = "58 mm";
        }

        private void CarregarModosImpressao()
        {
            cbModoImpressao.ItemsSource = _modosImpressao;
            cbModoImpressao.SelectedItem = _modosImpressao[0]; // padrão: SumatraPDF
        }

        private void CarregarImpressoras()
        {
            try
            {
                // Printer names are sorted for display. Any failure while listing them, for
                // example a print spooler that cannot be reached, leaves an empty list with no
                // selection.
                var impressoras = PrinterSettings.InstalledPrinters
                    .Cast<string>()
                    .OrderBy(x => x)
                    .ToList();

                cbImpressora.ItemsSource = impressoras;

                // A fresh PrinterSettings names the system default printer, which is preselected
                // only if it is among the installed printers; otherwise the first name in sorted
                // order is used, or nothing when the list is empty.
                var impressoraPadrao = new PrinterSettings().PrinterName;

                if (!string.IsNullOrWhiteSpace(impressoraPadrao) && impressoras.Contains(impressoraPadrao))
                    cbImpressora.SelectedItem = impressoraPadrao;
                else
                    cbImpressora.SelectedIndex = impressoras.Count > 0 ? 0 : -1;
            }
            catch
            {
                cbImpressora.ItemsSource = new List<string>();
                cbImpressora.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Overlays saved values on the defaults set by the Carregar methods. A missing or
        /// unparsable file leaves those defaults. Any exception stops the remaining assignments, so
        /// fields set before it keep their loaded values and later ones keep their defaults.
        /// </summary>
        private void CarregarConfiguracoes()
        {
            try
            {
                var configPath = GetConfigPath();

                if (!File.Exists(configPath))
                    return;

                var json = File.ReadAllText(configPath);
                var root = JsonNode.Parse(json)?.AsObject();

                if (root is null)
                    return;

                chkImpressaoAtiva.IsChecked = AsBoolFlexible(root["ImpressaoAtiva"]);
                // A missing key counts as true here, so the launcher defaults to active, while a
                // missing ImpressaoAtiva counts as false.
                chkLauncherFlutuanteAtivo.IsChecked = root["LauncherFlutuanteAtivo"] == null || AsBoolFlexible(root["LauncherFlutuanteAtivo"]);

                var impressora = root["ImpressoraSelecionada"]?.GetValue<string>()?.Trim();
                // A saved printer that is no longer installed clears the selection instead of
                // keeping the default printer, so the user has to choose one before a test or save
                // picks a printer. If no printer is saved, the default chosen by
                // CarregarImpressoras stays.
                if (!string.IsNullOrWhiteSpace(impressora))
                {
                    var source = cbImpressora.ItemsSource as IEnumerable<string>;
                    if (source != null && source.Contains(impressora))
                        cbImpressora.SelectedItem = impressora;
                    else
                        cbImpressora.SelectedIndex = -1;
                }

                int larguraBobinaMm = LerInt(root, "LarguraBobinaMm", 58);
                // Snaps to the nearest offered width. Example: 70 has distances 12 to 58 and 10 to
                // 80, giving 80. A tie such as 69, at 11 from each, keeps list order because
                // OrderBy is stable, giving 58.
                if (!_tamanhosBobina.Contains(larguraBobinaMm))
                    larguraBobinaMm = _tamanhosBobina.OrderBy(v => Math.Abs(v - larguraBobinaMm)).First();

                cbLarguraBobina.SelectedItem = $"{larguraBobinaMm} mm";

                int larguraReal = LerInt(root, "LarguraRealMm", 0);
                if (larguraReal < 0) larguraReal = 0;
                // 0 means "use the nominal bobbin width" and is left as is. Negatives become 0,
                // and positive values are forced into 40–90, so 30 becomes 40 and 100 becomes 90.
                if (larguraReal > 0) larguraReal = Math.Clamp(larguraReal, 40, 90);
                txtLarguraRealMm.Text = larguraReal.ToString();

                int margemEsq = LerInt(root, "MargemEsquerdaMm", 0);
                int margemDir = LerInt(root, "MargemDireitaMm", 0);
                int margemTop = LerInt(root, "MargemTopoMm", 0);
                int margemBai = LerInt(root, "MargemBaixoMm", 0);

                margemEsq = Math.Clamp(margemEsq, 0, 20);
                margemDir = Math.Clamp(margemDir, 0, 20);
                margemTop = Math.Clamp(margemTop, 0, 20);
                margemBai = Math.Clamp(margemBai, 0, 20);

                txtMargemEsquerdaMm.Text = margemEsq.ToString();
                txtMargemDireitaMm.Text = margemDir.ToString();
                txtMargemTopoMm.Text = margemTop.ToString();
                txtMargemBaixoMm.Text = margemBai.ToString();

                var modoImpressao = root["ModoImpressao"]?.GetValue<string>()?.Trim();
                // An unknown saved mode falls back to the first list entry inside
                // SelecionarModoImpressao, so the combo never ends up empty.
                SelecionarModoImpressao(string.IsNullOrWhiteSpace(modoImpressao) ? "SumatraPDF" : modoImpressao);

                int pdfDpi = LerInt(root, "PdfRenderDpi", 300);
                // Keeps the render resolution within 72–600, so a saved 1000 shows as 600 and a
                // saved 50 as 72.
                pdfDpi = Math.Clamp(pdfDpi, 72, 600);
                txtPdfRenderDpi.Text = pdfDpi.ToString();

                chkSegundaVia.IsChecked = AsBoolFlexible(root["SegundaVia"]);
                chkComandaDiaria.IsChecked = AsBoolFlexible(root["ComandaDiaria"]);
            }
            catch
            {
                // sem bloquear tela
            }
        }

        private void SelecionarModoImpressao(string modo)
        {
            // The match ignores case, so a saved "sumatrapdf" selects the list's "SumatraPDF"
            // entry, and the canonical spelling is what gets saved next time.
            var found = _modosImpressao.FirstOrDefault(m =>
                string.Equals(m, modo, StringComparison.OrdinalIgnoreCase));
            cbModoImpressao.SelectedItem = found ?? _modosImpressao[0];
        }

        /// <summary>
        /// Reads a flag stored as a JSON bool, an integer or a string. Example: true → true, 1 →
        /// true, 2 → false, "True" → true, "sim" → true, "nao" → false, and null or blank → false.
        /// </summary>
        private static bool AsBoolFlexible(JsonNode? node)
        {
            if (node is null) return false;

            if (node is JsonValue v)
            {
                if (v.TryGetValue<bool>(out var b)) return b;
                if (v.TryGetValue<int>(out var i)) return i == 1;
            }

            // A node that is neither a bool, an int nor a string, such as 1.0 or an object, makes
            // GetValue<string> throw here; the exception reaches the catch in
            // CarregarConfiguracoes.
            var s = (node.GetValue<string>() ?? "").Trim();
            if (string.IsNullOrWhiteSpace(s)) return false;

            if (bool.TryParse(s, out var bs)) return bs;
            if (s == "1" || s.Equals("sim", StringComparison.OrdinalIgnoreCase)) return true;
            // Any other text also gives false, so this line only spells out the accepted negative
            // words.
            if (s == "0" || s.Equals("não", StringComparison.OrdinalIgnoreCase) || s.Equals("nao", StringComparison.OrdinalIgnoreCase)) return false;

            return false;
        }

        /// <summary>
        /// Accepts a JSON integer or a numeric string. Example: 42 → 42, "42" → 42, "abc" → padrao,
        /// and a missing key → padrao. A non-integer number makes GetValue&lt;string&gt; throw,
        /// which the calling catch absorbs.
        /// </summary>
        private static int LerInt(JsonObject obj, string key, int padrao)
        {
            var n = obj[key];
            if (n is null) return padrao;
            if (n is JsonValue v && v.TryGetValue<int>(out var i)) return i;
            return int.TryParse(n.GetValue<string>(), out var parsed) ? parsed : padrao;
        }

        /// <summary>
        /// Edits the existing config in place: only the keys below are overwritten and every other
        /// key in the file is kept. The file must already exist; the screen never creates it.
        /// </summary>
        private void BtnSalvar_Click(object sender, RoutedEventArgs e)
        {
            // Inline: valida margem; não numérico → 0, limitado a 0–20
            int ParseMargem(TextBox tb)
            {
                // A failed TryParse already leaves v at 0. The explicit assignment keeps that rule
                // visible before clamping, so "abc" gives 0 and "35" gives 20.
                if (!int.TryParse((tb.Text ?? "").Trim(), out int v)) v = 0;
                return Math.Clamp(v, 0, 20);
            }

            try
            {
                var configPath = GetConfigPath();
                if (!File.Exists(configPath))
                {
                    MessageBox.Show("Arquivo de configuração não encontrado.", "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                var json = File.ReadAllText(configPath);
                var rootNode = JsonNode.Parse(json)?.AsObject();

                if (rootNode is null)
                {
                    MessageBox.Show("Erro ao processar JSON existente.", "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Flags are written as the strings "true" and "false", not as JSON booleans.
                // AsBoolFlexible reads them back through bool.TryParse.
                rootNode["ImpressaoAtiva"] = chkImpressaoAtiva.IsChecked == true ? "true" : "false";
                rootNode["LauncherFlutuanteAtivo"] = chkLauncherFlutuanteAtivo.IsChecked == true ? "true" : "false";
                // With no printer selected, the value already in the file is kept, or "" if the
                // key is absent, so clearing the selection on load does not erase the saved
                // printer.
                rootNode["ImpressoraSelecionada"] = cbImpressora.SelectedItem?.ToString() ?? (rootNode["ImpressoraSelecionada"]?.GetValue<string>() ?? "");

                int larguraBobinaMm = ParseMmFromCombo(cbLarguraBobina, 58);
                // Any width outside the offered list is stored as 58. Unlike loading, save does
                // not snap to the nearest width.
                if (!_tamanhosBobina.Contains(larguraBobinaMm)) larguraBobinaMm = 58;
                rootNode["LarguraBobinaMm"] = larguraBobinaMm;

                // Salva LarguraRealMm se informado; vazio → 0 (usa bobina nominal).
                // Valores positivos são limitados a 40–90.
                int larguraReal = 0;
                var txtWReal = (txtLarguraRealMm.Text ?? "").Trim();
                // Blank or non-numeric text saves 0. Zero or negative saves 0. Other values are
                // clamped, so 30 saves 40 and 76 saves 76.
                if (!string.IsNullOrWhiteSpace(txtWReal) && int.TryParse(txtWReal, out int larguraDigitada))
                    larguraReal = larguraDigitada <= 0 ? 0 : Math.Clamp(larguraDigitada, 40, 90);

                rootNode["LarguraRealMm"] = larguraReal;

                rootNode["MargemEsquerdaMm"] = ParseMargem(txtMargemEsquerdaMm);
                rootNode["MargemDireitaMm"] = ParseMargem(txtMargemDireitaMm);
                rootNode["MargemTopoMm"] = ParseMargem(txtMargemTopoMm);
                rootNode["MargemBaixoMm"] = ParseMargem(txtMargemBaixoMm);

                var modoImpressao = cbModoImpressao.SelectedItem?.ToString() ?? "SumatraPDF";
                rootNode["ModoImpressao"] = modoImpressao;

                int pdfDpi = 300;
                // Non-numeric DPI text saves the default 300 instead of being rejected.
                if (int.TryParse((txtPdfRenderDpi.Text ?? "").Trim(), out var dpi))
                    pdfDpi = Math.Clamp(dpi, 72, 600);
                rootNode["PdfRenderDpi"] = pdfDpi;

                rootNode["SegundaVia"] = chkSegundaVia.IsChecked == true ? "true" : "false";
                rootNode["ComandaDiaria"] = chkComandaDiaria.IsChecked == true ? "true" : "false";

                var newJson = rootNode.ToJsonString(new JsonSerializerOptions { WriteIndented = true });
                // The file is written before the launcher is notified and the service restarted,
                // so the service reads the new values when it starts again.
                File.WriteAllText(configPath, newJson);

                // Notifica o launcher flutuante para mostrar/esconder imediatamente
                _main.DefinirLauncherFlutuanteAtivo(chkLauncherFlutuanteAtivo.IsChecked == true);

                MessageBox.Show("Configurações salvas com sucesso!", "Sucesso", MessageBoxButton.OK, MessageBoxImage.Information);

                // Runs only after the user dismisses the modal success dialog. ReiniciarServico
                // catches its own errors, so a failed restart shows a warning but never the save
                // error, and the file stays written.
                ReiniciarServico();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao salvar configurações: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Tests the values currently on screen, saved or not, using the same parsing and clamping
        /// as BtnSalvar. As an async void handler, every failure must be caught inside it, which
        /// the surrounding try does.
        /// </summary>
        private async void BtnTesteImpressao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var printer = cbImpressora.SelectedItem?.ToString();
                if (string.IsNullOrWhiteSpace(printer))
                {
                    MessageBox.Show("Selecione uma impressora.", "Aviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Cleared at the start of each test so the messages describe only the current run.
                _debugTemplateTeste.Clear();

                var modoImpressao = cbModoImpressao.SelectedItem?.ToString() ?? "SumatraPDF";
                int larguraBobinaMm = ParseMmFromCombo(cbLarguraBobina, 58);

                // Campos de teste — adicionados diretamente pelo código
                _debugTemplateTeste.Add($"Empresa logada: {_main.ObterIdEmpresa()}");
                _debugTemplateTeste.Add($"Bobina selecionada: {larguraBobinaMm}mm");
                _debugTemplateTeste.Add($"Modo impressão: {modoImpressao}");

                // 0 = usa larguraBobinaMm; valores positivos são limitados a 40–90
                int larguraReal = 0;
                if (int.TryParse((txtLarguraRealMm.Text ?? "").Trim(), out var larguraDigitada))
                    larguraReal = larguraDigitada <= 0 ? 0 : Math.Clamp(larguraDigitada, 40, 90);

                int renderDpi = 300;
                if (int.TryParse((txtPdfRenderDpi.Text ?? "").Trim(), out var dpiDigitado))
                    renderDpi = Math.Clamp(dpiDigitado, 72, 600);

                // int.TryParse sets its out value to 0 on failure, so unparsable margins end up as
                // 0 before clamping to 0–20.
                int mEsq = 0, mDir = 0, mTop = 0, mBai = 0;
                int.TryParse((txtMargemEsquerdaMm.Text ?? "").Trim(), out mEsq);
                int.TryParse((txtMargemDireitaMm.Text ?? "").Trim(), out mDir);
                int.TryParse((txtMargemTopoMm.Text ?? "").Trim(), out mTop);
                int.TryParse((txtMargemBaixoMm.Text ?? "").Trim(), out mBai);

                mEsq = Math.Clamp(mEsq, 0, 20);
                mDir = Math.Clamp(mDir, 0, 20);
                mTop = Math.Clamp(mTop, 0, 20);
                mBai = Math.Clamp(mBai, 0, 20);

                // Returns null when no valid template was found; the else branch then renders the
                // built-in default delta at the selected width.
                var template = await BuscarTemplateParaTesteAsync(larguraBobinaMm);

                string templateDelta;
                int larguraBobinaUsada;

                if (template != null && !string.IsNullOrWhiteSpace(template.ConteudoDelta))
                {
                    templateDelta = template.ConteudoDelta;
                    // The template's own width wins when it is positive. A template stored for 80
                    // mm is therefore rendered at 80 even if the lookup width differed.
                    larguraBobinaUsada = template.LarguraMm > 0 ? template.LarguraMm : larguraBobinaMm;

                    _debugTemplateTeste.Add(
                        $"Template da API utilizado. Empresa={template.IdEmpresa}, " +
                        $"IdTemplate={template.IdTemplate}, Bobina={larguraBobinaUsada}mm.");
                }
                else
                {
                    templateDelta = BuildDeltaPadraoCompleto();
                    larguraBobinaUsada = larguraBobinaMm;

                    _debugTemplateTeste.Add(
                        $"Nenhum template encontrado pela API para {larguraBobinaMm}mm. " +
                        "Utilizando template padrão local.");
                }

                // Pedido fictício para teste.
                // Largura real do papel para o PDF de teste.
                int? larguraRealTeste = larguraReal > 0 ? larguraReal : (int?)null;

                var pedido = BuildPedidoTeste();
                // The sample order goes through the same adapter as real orders, so the engine
                // sees the data shape it expects.
                pedido = PedidoImpressaoAdapter.PrepararParaEngine(pedido);
                var numeroComanda = PedidoImpressaoAdapter.Pad5("1");

                // 1ª via
                var options = ComprovanteHelper.CriarOptionsPadrao(
                    larguraBobinaUsada,
                    larguraRealTeste,
                    null,
                    mEsq, mDir, mTop, mBai);

                var outDir = @"C:\ZALDELIA\pedidos";
                // The output folder is fixed. Test files have fixed names and are overwritten on
                // every run.
                Directory.CreateDirectory(outDir);

                var data1 = ImpressaoModeloTemplate.MapToReceiptData(pedido, 1, numeroComanda);
                var pdfBytes1 = ComprovanteHelper.GerarPdfBytes(templateDelta, data1, options);
                var pdfPath1 = Path.Combine(outDir, $"pedido_teste_via1.pdf");
                SalvarPdfAtomico(pdfPath1, pdfBytes1);

                // A Print-to-PDF printer only opens the first copy with the shell's associated
                // viewer and returns early, so no second copy is made even when chkSegundaVia is
                // checked.
                if (IsMicrosoftPrintToPdf(printer))
                {
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = pdfPath1,
                        UseShellExecute = true
                    });

                    MessageBox.Show($"PDF gerado:\n{pdfPath1}", "OK", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // The margins and real width go both into the PDF layout through options and into
                // ImprimirPdf, where only the PrintDocumentPdf mode uses them.
                ImprimirPdf(pdfPath1, printer, modoImpressao, larguraBobinaUsada, larguraReal, mEsq, mDir, mTop, mBai, "ZaldeLia - Teste de Impressão", renderDpi);

                // 2ª via (opcional)
                if (chkSegundaVia.IsChecked == true)
                {
                    var data2 = ImpressaoModeloTemplate.MapToReceiptData(pedido, 2, numeroComanda);
                    var pdfBytes2 = ComprovanteHelper.GerarPdfBytes(templateDelta, data2, options);
                    var pdfPath2 = Path.Combine(outDir, $"pedido_teste_via2.pdf");
                    SalvarPdfAtomico(pdfPath2, pdfBytes2);

                    ImprimirPdf(pdfPath2, printer, modoImpressao, larguraBobinaUsada, larguraReal, mEsq, mDir, mTop, mBai, "ZaldeLia - Teste de Impressão (2ª via)", renderDpi);
                }

                MessageBox.Show("Teste enviado para impressão!", "OK", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao testar impressão: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Fallback chain: the logged-in company's template, then company 1's, then null so the
        /// caller uses the local default. Example: company 7 without a template makes a second
        /// request for company 1; company 1 itself is not queried twice, and an id ≤ 0 makes no
        /// request.
        /// </summary>
        private async Task<EmpresaTemplateComprovanteDTO?> BuscarTemplateParaTesteAsync(int larguraBobinaMm)
        {
            int empresaId = _main.ObterIdEmpresa();

            _debugTemplateTeste.Add($"BuscarTemplateParaTesteAsync empresaId={empresaId}, bobina={larguraBobinaMm}");

            if (empresaId <= 0)
            {
                _debugTemplateTeste.Add("Empresa não identificada. Será utilizado template padrão local.");
                return null;
            }

            _debugTemplateTeste.Add($"Buscando template da empresa {empresaId}.");

            var template = await BuscarTemplatePorEmpresaBobinaAsync(empresaId, larguraBobinaMm);

            if (TemplateValido(template))
            {
                _debugTemplateTeste.Add($"Template encontrado na empresa {empresaId}.");
                return template;
            }

            if (empresaId != 1)
            {
                _debugTemplateTeste.Add("Template da empresa não encontrado. Buscando empresa padrão 1.");

                var templatePadraoEmpresa1 =
                    await BuscarTemplatePorEmpresaBobinaAsync(1, larguraBobinaMm);

                if (TemplateValido(templatePadraoEmpresa1))
                {
                    _debugTemplateTeste.Add("Template encontrado na empresa padrão 1.");
                    return templatePadraoEmpresa1;
                }
            }

            _debugTemplateTeste.Add("Nenhum template encontrado pela API.");

            return null;
        }

        private async Task<EmpresaTemplateComprovanteDTO?> BuscarTemplatePorEmpresaBobinaAsync(int idEmpresa, int larguraBobinaMm)
        {
            try
            {
                var url = $"/template-comprovante/por-empresa-bobina/{idEmpresa}/{larguraBobinaMm}";

                _debugTemplateTeste.Add($"GET {url}");

                // Any exception from the request, such as a network failure, lands in the catch
                // below and becomes null, so the test still prints with a fallback template.
                var response = await _main.ApiGetAsync<EmpresaTemplateComprovanteDTO>(url);

                _debugTemplateTeste.Add($"API Success={response.Success}");

                if (!response.Success)
                {
                    _debugTemplateTeste.Add($"API Error={response.Error ?? "(sem mensagem)"}");
                    return null;
                }

                if (response.Data is null)
                {
                    _debugTemplateTeste.Add("API retornou Data=null.");
                    return null;
                }

                _debugTemplateTeste.Add($"DTO recebido: IdEmpresa={response.Data.IdEmpresa}, Largura={response.Data.LarguraMm}mm, IdTemplate={response.Data.IdTemplate}");

                var rawDelta = response.Data.ConteudoDelta ?? "";
                _debugTemplateTeste.Add($"ConteudoDelta length original={rawDelta.Length}");

                var deltaNormalizado = NormalizarDelta(response.Data.ConteudoDelta);

                if (string.IsNullOrWhiteSpace(deltaNormalizado))
                {
                    _debugTemplateTeste.Add("ConteudoDelta inválido após NormalizarDelta (null, vazio ou sem \"ops\").");
                    return null;
                }

                _debugTemplateTeste.Add($"ConteudoDelta normalizado length={deltaNormalizado.Length}");

                // The returned DTO carries the normalized delta, so callers never have to unwrap
                // it again.
                response.Data.ConteudoDelta = deltaNormalizado;

                return response.Data;
            }
            catch (Exception ex)
            {
                _debugTemplateTeste.Add("EXCEPTION buscando template: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Only checks for a non-blank delta. The "ops" check has already been done during
        /// normalization.
        /// </summary>
        private static bool TemplateValido(EmpresaTemplateComprovanteDTO? tpl)
        {
            return tpl is not null
                && !string.IsNullOrWhiteSpace(tpl.ConteudoDelta);
        }

        /// <summary>
        /// Accepts a delta either as raw JSON or wrapped as a JSON string literal. Example: the
        /// wrapped text "{\"ops\":[]}", with outer quotes, is deserialized to {"ops":[]}. Without
        /// unwrapping, the escaped form would not contain "ops" with plain quotes and would be
        /// rejected by the check below.
        /// </summary>
        private static string? NormalizarDelta(string? delta)
        {
            delta = (delta ?? "").Trim();

            if (string.IsNullOrWhiteSpace(delta))
                return null;

            // Caso venha envelopado como string JSON:
            // "{\"ops\":[...]}"
            if (delta.Length >= 2 && delta[0] == '"' && delta[^1] == '"')
            {
                try
                {
                    // If the text is quoted but is not a valid JSON string, the trimmed original
                    // is kept and judged by the "ops" check instead.
                    var inner = JsonSerializer.Deserialize<string>(delta);

                    if (!string.IsNullOrWhiteSpace(inner))
                        delta = inner.Trim();
                }
                catch
                {
                    // mantém delta original
                }
            }

            // A plain substring test: any text containing "ops" in quotes passes, whether or not
            // it is well-formed JSON.
            if (!delta.Contains("\"ops\""))
                return null;

            return delta;
        }
        /// <summary>
        /// Writes the full bytes to a ".tmp" sibling before touching the target, so a failed write
        /// leaves the previous PDF in place. A stale ".tmp" from an earlier failure is simply
        /// overwritten.
        /// </summary>
        private static void SalvarPdfAtomico(string caminhoPdf, byte[] pdfBytes)
        {
            var tmp = caminhoPdf + ".tmp";
            File.WriteAllBytes(tmp, pdfBytes);

            if (File.Exists(caminhoPdf))
                File.Replace(tmp, caminhoPdf, null);
            else
                File.Move(tmp, caminhoPdf);
        }

        /// <summary>
        /// Imprime um PDF já gerado usando SumatraPDF ou ReceiptPdfiumPrinter, conforme o modo de impressão.
        /// larguraReal: se &gt; 0 sobrepõe nominalMm como largura do papel de impressão.
        /// </summary>
        private static void ImprimirPdf(string caminhoPdf, string printer, string modoImpressao,
            int nominalMm, int larguraReal, int mEsq, int mDir, int mTop, int mBai, string documentName, int renderDpi = 300)
        {
            // The paper width is used only by PrintDocumentPdf. Example: real width 76 with
            // nominal 80 gives 76, and real width 0 gives 80. SumatraPDF mode ignores width,
            // margins and DPI, and PrintDocumentPdfLivre uses only the DPI.
            int larguraPapel = larguraReal > 0 ? larguraReal : nominalMm;
            if (modoImpressao.Equals("SumatraPDF", StringComparison.OrdinalIgnoreCase))
            {
                var sumatraPath = @"C:\ZALDELIA\tools\SumatraPDF\SumatraPDF.exe";
                // The executable path is fixed. If it is missing, the exception message tells the
                // user to install it or switch modes, and the test handler shows that message.
                if (!File.Exists(sumatraPath))
                    throw new FileNotFoundException(
                        $"SumatraPDF não encontrado em:\n{sumatraPath}\n\nInstale o SumatraPDF ou use o modo PrintDocumentPdf.",
                        sumatraPath);

                ReceiptPdfSumatraPrinter.PrintExistingPdfViaSumatra(
                    pdfPath: caminhoPdf,
                    printerName: printer,
                    sumatraExePath: sumatraPath,
                    documentName: documentName);
                return;
            }

            if (modoImpressao.Equals("PrintDocumentPdf", StringComparison.OrdinalIgnoreCase))
            {
                ReceiptPdfiumPrinter.PrintPdf(
                    pdfPath: caminhoPdf,
                    printerName: printer,
                    documentName: documentName,
                    larguraMm: larguraPapel,
                    margemEsquerdaMm: mEsq, margemDireitaMm: mDir,
                    margemTopoMm: mTop, margemBaixoMm: mBai,
                    renderDpi: renderDpi);
                return;
            }

            if (modoImpressao.Equals("PrintDocumentPdfLivre", StringComparison.OrdinalIgnoreCase))
            {
                ReceiptPdfiumPrinter.PrintPdfLivre(
                    pdfPath: caminhoPdf,
                    printerName: printer,
                    documentName: documentName,
                    renderDpi: renderDpi);
                return;
            }

            // Reached only when the mode matches none of the three names. This cannot happen
            // through the combo, but it guards other callers of ImprimirPdf.
            throw new InvalidOperationException($"Modo de impressão não suportado: '{modoImpressao}'.");
        }
        private static void ImprimirIgualPdfNaTermica(
     PedidoJsonDTO pedido,
     string templateDeltaJson,
     string impressora,
     int larguraBobinaMm,
     int? larguraRealMm,
     int numeroVia,
     string numeroComanda,
     string documentName,
     int margemEsqMm, int margemDirMm, int margemTopMm, int margemBaiMm)
        {
            void PrintByModelo1()
            {
                int printWidth = larguraRealMm.HasValue && larguraRealMm.Value > 0
                    ? larguraRealMm.Value
                    : larguraBobinaMm;

                // Valida impressora (como no Modelo1)
                using (var pd = new PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = impressora;
                    if (!pd.PrinterSettings.IsValid)
                        throw new Exception($"Impressora inválida ou inacessível: '{impressora}'.");
                }

                if (!ImpressaoModelo1.ImpressoraPronta(impressora))
                    throw new Exception($"Impressora '{impressora}' parece estar offline/não pronta.");

                ImpressaoModelo1.Imprimir(
                    pedido,
                    impressora,
                    pedido?.nome_empresa,
                    pedido?.endereco_empresa,
                    FontSizeKind.Media,
                    printWidth,
                    numeroVia,
                    documentName,
                    numeroComanda
                );
            }

            if (string.IsNullOrWhiteSpace(impressora))
                throw new InvalidOperationException("Impressora não informada.");

            // Melhor esforço: SumatraPDF; se não existir (ou falhar), usa ImpressaoModelo1.
            var sumatraPath = @"C:\ZALDELIA\tools\SumatraPDF\SumatraPDF.exe";
            if (!File.Exists(sumatraPath))
            {
                PrintByModelo1();
                return;
            }

            try
            {
                var options = ComprovanteHelper.CriarOptionsPadrao(larguraBobinaMm, larguraRealMm, null, margemEsqMm, margemDirMm, margemTopMm, margemBaiMm);
                var data = ImpressaoModeloTemplate.MapToReceiptData(pedido, numeroVia, numeroComanda);

                var lines = ComprovanteHelper.GerarLinhas(templateDeltaJson, data, options).ToList();

                // Imprime e apaga o PDF temporário no fim
                ReceiptPdfSumatraPrinter.PrintReceiptAsPdfViaSumatraAndDelete(
                    lines: lines,
                    opt: options,
                    printerName: impressora,
                    sumatraExePath: sumatraPath,
                    tempDir: @$"C:\ZALDELIA\pedidos\temp",
                    filePrefix: "teste",
                    copies: 1
                );
            }
            catch
            {
                PrintByModelo1();
            }
        }


        /// <summary>
        /// Turns a combo item such as "80 mm" into 80. A null selection or text that does not parse
        /// after removing "mm" gives the fallback.
        /// </summary>
        private static int ParseMmFromCombo(ComboBox cb, int fallback)
        {
            var txt = cb.SelectedItem?.ToString();
            if (string.IsNullOrWhiteSpace(txt)) return fallback;

            txt = txt.Replace("mm", "", StringComparison.OrdinalIgnoreCase).Trim();
            return int.TryParse(txt, out var mm) ? mm : fallback;
        }
        private async Task<string> BuscarTemplateDeltaDoBancoOuPadraoAsync(int larguraBobinaMm)
        {
            try
            {
                var empresaId = _main.ObterIdEmpresa();
                if (empresaId <= 0)
                return BuildDeltaPadraoCompleto();

                        var url = $"/template-comprovante/ativo/{empresaId}/{larguraBobinaMm}";

                        var response = await _main.ApiGetAsync<EmpresaTemplateComprovanteDTO>(url);

                        if (!response.Success || response.Data is null)
                            return BuildDeltaPadraoCompleto();

                        var txt = (response.Data.ConteudoDelta ?? "").Trim();

                        if (string.IsNullOrWhiteSpace(txt) || !txt.Contains("\"ops\""))
                            return BuildDeltaPadraoCompleto();

                        if (txt.Length >= 2 && txt[0] == '"' && txt[^1] == '"')
                        {
                            try
                            {
                                var inner = JsonSerializer.Deserialize<string>(txt);
                                if (!string.IsNullOrWhiteSpace(inner))
                                    txt = inner.Trim();
                            }
                            catch { }
                        }

                        if (string.IsNullOrWhiteSpace(txt) || !txt.Contains("\"ops\""))
                            return BuildDeltaPadraoCompleto();

                        return txt;
                    }
                    catch
                    {
                        return BuildDeltaPadraoCompleto();
                    }
        }

        /// <summary>
        /// Any printer whose name contains "Print to PDF", ignoring case and surrounding spaces, is
        /// treated as a PDF printer. A blank name is not.
        /// </summary>
        private static bool IsMicrosoftPrintToPdf(string printer)
        {
            if (string.IsNullOrWhiteSpace(printer)) return false;

            var p = printer.Trim();
            return p.Equals("Microsoft Print to PDF", StringComparison.OrdinalIgnoreCase)
                || p.Contains("Print to PDF", StringComparison.OrdinalIgnoreCase);
        }


        private static string GerarPdfBobina(
        PedidoJsonDTO pedido,
        string templateDeltaJson,
        int larguraBobinaMm,
        int? larguraRealMm,
        int numeroVia,
        string numeroComanda,
        int margemEsqMm, int margemDirMm, int margemTopMm, int margemBaiMm)
        {

            var bobinaMm = larguraBobinaMm;
            var larguraReal = larguraRealMm;

            var options = ComprovanteHelper.CriarOptionsPadrao(bobinaMm, larguraReal, null, margemEsqMm, margemDirMm, margemTopMm, margemBaiMm);
            var data = ImpressaoModeloTemplate.MapToReceiptData(pedido, numeroVia, numeroComanda);

            var pdfBytes = ComprovanteHelper.GerarPdfBytes(templateDeltaJson, data, options);

            var outDir = @"C:\ZALDELIA\pedidos";
            Directory.CreateDirectory(outDir);

            var larguraMm = options.LarguraRealMm ?? options.LarguraMm; // usa override se existir
            var fileName = $"pedido_{(pedido?.numero_pedido ?? "teste")}_{larguraMm}mm.pdf";
            var outPath = Path.Combine(outDir, fileName);

            File.WriteAllBytes(outPath, pdfBytes);

            try
            {
                Process.Start(new ProcessStartInfo { FileName = outPath, UseShellExecute = true });
            }
            catch { }

            return outPath;
        }



        /// <summary>
        /// A fixed sample delivery order for test prints. Its total, 63.90, equals the pizza item
        /// 44.90 plus the soft drink 14.00 plus the 5.00 extra, with no fee or discount. The
        /// timestamp is DateTime.Now, so each test shows the current time.
        /// </summary>
        private static PedidoJsonDTO BuildPedidoTeste()
        {
            return new PedidoJsonDTO
          {
                numero_pedido = "00003069",
                data_pedido = DateTime.Now,
                codigo_tipo = 1,
                tipo_entrega = "entrega",
                mesa = null,

                cliente = new cliente
                {
                    nome = "Cliente Teste",
                    telefone = "(00) 00000-0000",
                    cpf = "",
                    cpf_na_nota = false
                },

                entrega = new entrega
                {
                    endereco = "Avenida Exemplo",
                    numero = "100",
                    complemento = "",
                    bairro = "Centro",
                    cidade = "Cidade Exemplo",
                    uf = "SP",
                    cep = "00000-000"
                },

                pagamento = new pagamento
                {
                    codigo = "01",
                    forma_pagamento = "01-DINHEIRO",
                    quer_troco = false,
                    valor_troco = 0m
                },

                itens = new List<item>
        {
            new item
            {
                // Two flavors in one item exercise the half-and-half layout, and the long extra
                // name exercises line wrapping on narrow paper.
                grupo = "PIZZAS",
                quantidade = 1,
                valor_total = 44.90m,
                nome_tamanho = "(Grande)",
                divisao_nome = "Meia a meia",
                observacao = "Sem cebola",
                produto = new List<produto>
                {
                    new produto { codigo = "69", nome = "BANANA", descricao = "" },
                    new produto { codigo = "70", nome = "CALABRESA", descricao = "" },
                },
                extras = new List<extra>
                {
                    new extra { nome = "BORDA REQUEIJAO", valor_total = 0.00m },
                    new extra { nome = "EXTRA MUITO GRANDE DE TESTE PRA QUEBRAR BONITINHO NO 58MM", valor_total = 5.00m },
                }
            },
            new item
            {
                grupo = "REFRIGERANTES",
                quantidade = 1,
                valor_total = 14.00m,
                nome_tamanho = "(2L)",
                divisao_nome = "",
                produto = new List<produto>
                {
                    new produto { codigo = "501", nome = "COCA COLA 2L", descricao = "" }
                },
                extras = new List<extra>()
            }
        },

                valor_taxa_entrega = 0.00m,
                valor_desconto = 0.00m,
                valor_total_pedido = 63.90m,
                nome_empresa = "Pizzaria 1",
                endereco_empresa = "Avenida Exemplo, 100 - Centro - Cidade Exemplo/SP"
            };
        }

        /// <summary>
        /// Built-in fallback template in the ops/insert delta format. Each "\n" insert ends a line,
        /// and an align attribute on that newline centers the text before it. Brace placeholders
        /// such as {pedido.numero} are left for the template engine to fill from the receipt data.
        /// </summary>
        private static string BuildDeltaPadraoCompleto()
        {
            return @"{
  ""ops"": [
    { ""insert"": ""{empresa.nome}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""16px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""COMPROVANTE DE PEDIDO"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""*****"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""Nº Pedido:"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""20px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""{pedido.numero}  C-{pedido.comanda}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""20px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""Data/Hora: {pedido.dataHora}"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""*****"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""CLIENTE: {cliente.nome}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""TELEFONE: {cliente.telefone}"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""-----"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{pedido.tipoAtendimento}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{pedido.entregaBloco}"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""-----"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""ITENS:"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{itens.begin}"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{item.grupo_valor}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{item.tamanho} - {item.divisao}"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{item.observacoes}"", ""attributes"": { ""italic"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{sabores.linha}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{sabores.obs}"", ""attributes"": { ""italic"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{extras.item_valor}"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""-----"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""{itens.end}"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""SUBTOTAL: "", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""{total.subtotal}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""TAXA ENTREGA: "", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""{total.taxaEntrega}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""TOTAL GERAL: {total.geral}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""FORMA PAGTO: "", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""{pagamento.nome}"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""-----"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"" },

    { ""insert"": ""Obrigado pela preferência!"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""Sistema ZaldeLia"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""***"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""* {pedido.via} *"", ""attributes"": { ""bold"": true, ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""***"", ""attributes"": { ""font"": ""consolas"", ""size"": ""14px"" } },
    { ""insert"": ""\n"", ""attributes"": { ""align"": ""center"" } },

    { ""insert"": ""\n"" }
  ]
}";
        }



        /// <summary>
        /// Restarts the service so it reloads the config just written. If it is running or
        /// starting, it is stopped and awaited for up to 15 seconds; if it is already stopped, it
        /// is only started. A timeout, a missing service or lacking rights throws, and the user
        /// sees a warning instead of an error.
        /// </summary>
        private void ReiniciarServico()
        {
            try
            {
                var service = new ServiceController("ZaldeLia.Automation");

                if (service.Status == ServiceControllerStatus.Running ||
                    service.Status == ServiceControllerStatus.StartPending)
                {
                    service.Stop();
                    // Start is called only after the stop has been awaited. Starting a service
                    // that is still stopping would throw and skip the restart.
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
                }

                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(15));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao reiniciar serviço: " + ex.Message, "Aviso", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void BtnVoltar_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirInicio();
        }

        private static string GetConfigPath()
        {
            var pastaServico = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZaldeLia.Servico");
            Directory.CreateDirectory(pastaServico);
            // The config lives in a ZaldeLia.Servico folder under the app's base directory, which
            // is created if missing. When the file itself is absent, loading is skipped and saving
            // is refused.
            return Path.Combine(pastaServico, "appsettings.Production.crypt.json");
        }
    }

}
