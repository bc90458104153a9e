/*
 * Lists orders in the manager screen. ConsultarAsync reads the order-number box and the two date
 * pickers, asks the order API for one page of 50, and fills the counters and the list. The list is
 * a set of cards built in code, one per order. The fields _pagina and _ultimaResposta are shared
 * by the paging buttons and the paging label. _impressaoAtiva is read from a config file when the
 * control loads and decides whether cards show a reprint button. Card buttons open a detail
 * dialog, request a reprint, or cancel the order and then query again. Size handlers rearrange the
 * summary and filter grids, and a wheel handler replaces the default scrolling.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ZaldeLia.Core.DTOs;
using Path = System.Windows.Shapes.Path;

namespace ZaldeLia.Gerenciador.Views
{
    public partial class TelaPedidos : UserControl
    {
        /// <summary>
        /// Host window: used to reach the order API through GetPedidoApi and passed on to the
        /// detail window.
        /// </summary>
        private readonly MainWindow _main;
        /// <summary>
        /// Page size sent to the API and used in all the paging arithmetic.
        /// </summary>
        private const int TamanhoPagina = 50;
        /// <summary>
        /// Current page, counted from 1; the paging buttons change it before querying, and
        /// Consultar_Click resets it to 1.
        /// </summary>
        private int _pagina = 1;
        /// <summary>
        /// Last successful response, null until the first one arrives; Proxima_Click reads its
        /// Total to avoid paging past the end, and a failed query leaves it unchanged.
        /// </summary>
        private PedidoGerenciadorListaResponse? _ultimaResposta;
        /// <summary>
        /// Print flag taken when the control loads; it only decides whether cards get a Reimprimir
        /// button, and ReimprimirAsync reads the file again.
        /// </summary>
        private bool _impressaoAtiva;

        public TelaPedidos(MainWindow main)
        {
            _main = main;
            InitializeComponent();

            DpInicio.Style = (Style)FindResource("PremiumDatePicker");
            DpFim.Style = (Style)FindResource("PremiumDatePicker");
            var hoje = DateTime.Today;
            DpFim.SelectedDate = hoje;
            // Default range is one month back to today; Limpar_Click and the fallbacks in
            // ConsultarAsync use the same range.
            DpInicio.SelectedDate = hoje.AddMonths(-1);

            Loaded += async (_, _) =>
            {
                // The flag is read before the first query so that the cards built by that query
                // already know whether to offer a reprint; both steps run again each time Loaded
                // fires.
                _impressaoAtiva = ImpressaoEstaAtiva();
                await ConsultarAsync();
            };
        }

        private async void Consultar_Click(object sender, RoutedEventArgs e)
        {
            // A new search starts at page 1, so the old page number is never sent with filters
            // that may return fewer results.
            _pagina = 1;
            await ConsultarAsync();
        }

        private async void Anterior_Click(object sender, RoutedEventArgs e)
        {
            if (_pagina <= 1) return;
            _pagina--;
            await ConsultarAsync();
        }

        private async void Proxima_Click(object sender, RoutedEventArgs e)
        {
            if (_ultimaResposta == null) return;
            // Example: with Total 120, page 2 advances because 100 < 120, but page 3 stops because
            // 150 >= 120.
            if (_pagina * TamanhoPagina >= _ultimaResposta.Total) return;
            _pagina++;
            await ConsultarAsync();
        }

        private void Limpar_Click(object sender, RoutedEventArgs e)
        {
            // Only resets the filters; nothing is queried, so the list keeps its old results until
            // Consultar is clicked.
            TxtNumero.Clear();
            var hoje = DateTime.Today;
            DpFim.SelectedDate = hoje;
            DpInicio.SelectedDate = hoje.AddMonths(-1);
        }

        private async Task ConsultarAsync()
        {
            // Hides any earlier error before the new request, so an old message does not stay on
            // screen after a success.
            PainelErro.Visibility = Visibility.Collapsed;

            long? numero = null;
            // Keeps only the digits, so "#1234" becomes 1234; empty text, zero or a value too long
            // for long leaves numero null, which means no filter by number.
            var apenasDigitos = new string(TxtNumero.Text.Where(char.IsDigit).ToArray());
            if (long.TryParse(apenasDigitos, out var parsed) && parsed > 0)
                numero = parsed;

            // If a picker was cleared, the same defaults as the constructor are used; .Date drops
            // any time part.
            var inicio = DpInicio.SelectedDate?.Date ?? DateTime.Today.AddMonths(-1);
            var fim = DpFim.SelectedDate?.Date ?? DateTime.Today;

            var resultado = await _main.GetPedidoApi().ListarGerenciadorAsync(
                inicio, fim, numero, _pagina, TamanhoPagina);

            // On failure the method returns before touching _ultimaResposta, the counters or the
            // list, so the previous results stay visible under the error panel.
            if (!resultado.Success || resultado.Data == null)
            {
                MostrarErro(resultado.Error ?? "Sem conexão com a API. Os filtros foram preservados. Tente novamente.");
                return;
            }

            _ultimaResposta = resultado.Data;
            // All four counters come from totals in the response, not from counting the items on
            // the current page.
            TxtTotal.Text = resultado.Data.Total.ToString();
            TxtProcesso.Text = resultado.Data.TotalEmProcesso.ToString();
            TxtProcessados.Text = resultado.Data.TotalProcessados.ToString();
            TxtCancelados.Text = resultado.Data.TotalCancelados.ToString();
            Renderizar(resultado.Data);
        }

        private void Renderizar(PedidoGerenciadorListaResponse resposta)
        {
            // Old cards are removed on every render; nothing from the previous page is kept.
            Lista.Children.Clear();
            // Uses the singular text only when Total is exactly 1.
            TxtQuantidadeLista.Text = resposta.Total == 1
                ? "1 pedido encontrado"
                : $"{resposta.Total} pedidos encontrados";

            // Empty state: shows a placeholder instead of cards but still updates paging, so the
            // label clears and both buttons turn off.
            if (resposta.Itens.Count == 0)
            {
                Lista.Children.Add(new Border
                {
                    Background = new SolidColorBrush(Color.FromRgb(249, 250, 251)),
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(20),
                    Margin = new Thickness(0, 5, 0, 12),
                    Child = new TextBlock
                    {
                        Text = "Nenhum pedido encontrado para os filtros informados.",
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Foreground = (Brush)FindResource("TextSecondaryBrush")
                    }
                });
                AtualizarPaginacao(resposta);
                return;
            }

            foreach (var pedido in resposta.Itens)
                Lista.Children.Add(CriarCardPedido(pedido));
            AtualizarPaginacao(resposta);
        }

        private Border CriarCardPedido(PedidoGerenciadorResumoDTO pedido)
        {
            // Status 2 maps to the danger brush, 3 to the success brush, and any other value to
            // the warning brush; the same brush colors the strip, the badge and the value.
            var corStatus = (Brush)FindResource(pedido.StatusZaldeliaAutomation == 2
                ? "StatusDangerBrush"
                : pedido.StatusZaldeliaAutomation == 3 ? "StatusSuccessBrush" : "StatusWarningBrush");
            var card = new Border
            {
                Background = Brushes.White,
                BorderBrush = (Brush)FindResource("BorderBrush"),
                BorderThickness = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };

            var grid = new Grid();
            // Three columns: a 4-pixel status strip, the flexible order info, and an auto-sized
            // column for the value and the buttons.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The strip is added without Grid.SetColumn, so it sits in column 0, the 4-pixel
            // column.
            grid.Children.Add(new Border
            {
                Background = corStatus,
                CornerRadius = new CornerRadius(8, 0, 0, 8)
            });

            var esquerda = new StackPanel { Margin = new Thickness(15, 13, 12, 13) };
            var numeroStatus = new StackPanel { Orientation = Orientation.Horizontal };
            numeroStatus.Children.Add(new TextBlock
            {
                Text = $"#{pedido.Numero}",
                FontSize = 15,
                FontWeight = FontWeights.Bold,
                Foreground = (Brush)FindResource("TextPrimaryBrush")
            });
            numeroStatus.Children.Add(CriarBadgeStatus(pedido.StatusDescricao, corStatus));
            esquerda.Children.Add(numeroStatus);
            esquerda.Children.Add(new TextBlock
            {
                Text = pedido.NomeCliente,
                FontSize = 14,
                FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(0, 7, 0, 0)
            });

            var meta = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 7, 0, 0) };
            meta.Children.Add(CriarInfoIcone("IconCalendarioGeometry", pedido.DataPedidoLocal.ToString("dd/MM/yyyy HH:mm")));
            meta.Children.Add(CriarInfoIcone("IconRetiradaGeometry", FormatarTipo(pedido.TipoAtendimento)));
            meta.Children.Add(CriarInfoIcone("IconOnlineGeometry", pedido.Origem, new SolidColorBrush(Color.FromRgb(73, 101, 180))));
            esquerda.Children.Add(meta);

            var direita = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 13, 15, 13)
            };
            direita.Children.Add(new TextBlock
            {
                Text = pedido.ValorTotal.ToString("C2", System.Globalization.CultureInfo.CurrentCulture),
                Foreground = corStatus,
                FontWeight = FontWeights.Bold,
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Right
            });

            var acoes = new WrapPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Right
            };
            var detalhe = CriarBotaoAcao("Detalhes", "SecondaryButton", "IconDetalhesGeometry");
            detalhe.Margin = new Thickness(0, 0, 0, 6);
            // The lambda captures this card's pedido, so each button acts on its own order; it
            // passes Id, not Numero.
            detalhe.Click += async (_, _) => await AbrirDetalheAsync(pedido.Id);
            acoes.Children.Add(detalhe);

            // The reprint button needs both the print flag from load time and the order's own
            // PodeReimprimir.
            if (_impressaoAtiva && pedido.PodeReimprimir)
            {
                var reimprimir = CriarBotaoAcao("Reimprimir", "SecondaryButton", "IconImpressaoGeometry");
                reimprimir.Margin = new Thickness(6, 0, 0, 6);
                reimprimir.Click += async (_, _) => await ReimprimirAsync(pedido.Id);
                acoes.Children.Add(reimprimir);
            }

            if (pedido.PodeCancelar)
            {
                var cancelar = CriarBotaoAcao("Cancelar", "DangerButton", "IconCancelarGeometry");
                cancelar.Margin = new Thickness(6, 0, 0, 6);
                cancelar.Click += async (_, _) => await CancelarAsync(pedido.Id, pedido.Numero);
                acoes.Children.Add(cancelar);
            }

            direita.Children.Add(acoes);
            // Info goes to the flexible column and the value and actions go to the auto column on
            // the right.
            Grid.SetColumn(esquerda, 1);
            Grid.SetColumn(direita, 2);
            grid.Children.Add(esquerda);
            grid.Children.Add(direita);
            card.Child = grid;
            return card;
        }

        private FrameworkElement CriarInfoIcone(string geometryKey, string texto, Brush? cor = null)
        {
            var linha = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 14, 0), VerticalAlignment = VerticalAlignment.Center };
            var icone = new Viewbox { Width = 13, Height = 13, Child = new Path
            {
                Data = (Geometry)FindResource(geometryKey), Stroke = cor ?? (Brush)FindResource("TextSecondaryBrush"),
                StrokeThickness = 1.6, StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round, StrokeLineJoin = PenLineJoin.Round
            } };
            linha.Children.Add(icone);
            linha.Children.Add(new TextBlock { Text = texto, FontSize = 10.5, Foreground = cor ?? (Brush)FindResource("TextSecondaryBrush"), Margin = new Thickness(5, 0, 0, 0) });
            return linha;
        }

        private Border CriarBadgeStatus(string texto, Brush cor)
        {
            // The cast requires cor to be a SolidColorBrush; its RGB is reused with alpha 24 of
            // 255 to give a faint tint behind the uppercase text.
            var backgroundColor = ((SolidColorBrush)cor).Color;
            return new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(24, backgroundColor.R, backgroundColor.G, backgroundColor.B)),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(7, 3, 7, 3),
                Margin = new Thickness(8, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Child = new TextBlock { Text = texto.ToUpperInvariant(), Foreground = cor, FontWeight = FontWeights.SemiBold, FontSize = 9 }
            };
        }

        private Button CriarBotaoAcao(string texto, string styleKey, string geometryKey)
        {
            var conteudo = new StackPanel { Orientation = Orientation.Horizontal };
            // The icon is stroked white whatever style the button gets.
            conteudo.Children.Add(new Viewbox { Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0), Child = new Path
            {
                Data = (Geometry)FindResource(geometryKey), Stroke = Brushes.White, StrokeThickness = 1.7,
                StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round, StrokeLineJoin = PenLineJoin.Round
            } });
            conteudo.Children.Add(new TextBlock { Text = texto, VerticalAlignment = VerticalAlignment.Center });
            return new Button
            {
                Content = conteudo,
                Height = 34,
                MinWidth = 96,
                Padding = new Thickness(11, 0, 11, 0),
                Style = (Style)FindResource(styleKey),
                Cursor = Cursors.Hand
            };
        }
        private void AtualizarPaginacao(PedidoGerenciadorListaResponse resposta)
        {
            // Example: Total 120 gives Ceiling(2.4) = 3 pages; Total 0 still gives 1 page, so both
            // buttons end up disabled.
            var totalPaginas = Math.Max(1, (int)Math.Ceiling(resposta.Total / (double)TamanhoPagina));
            // Example: page 3 of Total 120 shows items 101 to Min(150, 120) = 120.
            var inicio = resposta.Total == 0 ? 0 : (_pagina - 1) * TamanhoPagina + 1;
            var fim = Math.Min(_pagina * TamanhoPagina, resposta.Total);
            // With no results the label is blank instead of showing a range of 0 to 0.
            TxtPaginacao.Text = resposta.Total == 0 ? "" : $"Mostrando {inicio}–{fim} de {resposta.Total} • Página {_pagina} de {totalPaginas}";
            BtnAnterior.IsEnabled = _pagina > 1;
            BtnProxima.IsEnabled = _pagina < totalPaginas;
        }

        private void ResumoGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Summary counters use 4 columns from 760 pixels wide, 2 from 420, and 1 below that.
            ResumoGrid.Columns = e.NewSize.Width >= 760 ? 4 : e.NewSize.Width >= 420 ? 2 : 1;
        }

        private void FiltroGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Below 760 pixels every filter gets its own row across all 5 columns; at 760 or more
            // the number, start and end filters sit in columns 0, 2 and 4 of row 0, and the
            // actions go to row 2.
            var empilhar = e.NewSize.Width < 760;
            FiltroNumero.SetValue(Grid.RowProperty, 0); FiltroNumero.SetValue(Grid.ColumnProperty, 0); FiltroNumero.SetValue(Grid.ColumnSpanProperty, empilhar ? 5 : 1);
            FiltroInicio.SetValue(Grid.RowProperty, empilhar ? 2 : 0); FiltroInicio.SetValue(Grid.ColumnProperty, empilhar ? 0 : 2); FiltroInicio.SetValue(Grid.ColumnSpanProperty, empilhar ? 5 : 1);
            FiltroFim.SetValue(Grid.RowProperty, empilhar ? 4 : 0); FiltroFim.SetValue(Grid.ColumnProperty, empilhar ? 0 : 4); FiltroFim.SetValue(Grid.ColumnSpanProperty, empilhar ? 5 : 1);
            FiltroAcoes.SetValue(Grid.RowProperty, empilhar ? 6 : 2); FiltroAcoes.SetValue(Grid.ColumnProperty, 0); FiltroAcoes.SetValue(Grid.ColumnSpanProperty, empilhar ? 5 : 5);
            FiltroAcoes.HorizontalAlignment = empilhar ? HorizontalAlignment.Stretch : HorizontalAlignment.Left;
            // Runs only when FiltroAcoes is a Grid, and then expects at least three column
            // definitions.
            if (FiltroAcoes is Grid g)
            {
                if (empilhar)
                {
                    // When stacked, the two outer columns share the width equally and the buttons
                    // stretch to fill them; column 1 keeps its current width.
                    g.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                    g.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                    foreach (var b in g.Children.OfType<Button>()) b.HorizontalAlignment = HorizontalAlignment.Stretch;
                }
                else
                {
                    // Side by side, the button columns size to their content with an 8-pixel gap
                    // between them.
                    g.ColumnDefinitions[0].Width = GridLength.Auto;
                    g.ColumnDefinitions[1].Width = new GridLength(8);
                    g.ColumnDefinitions[2].Width = GridLength.Auto;
                    foreach (var b in g.Children.OfType<Button>()) b.HorizontalAlignment = HorizontalAlignment.Left;
                }
            }
        }

        /// <summary>
        /// Known types match case-insensitively, so "ENTREGA" shows as "Entrega"; any other value
        /// is shown as received.
        /// </summary>
        private static string FormatarTipo(string? tipo) => tipo?.ToLowerInvariant() switch
        {
            "consumo_local" => "Consumo local",
            "entrega" => "Entrega",
            "retirada" => "Retirada",
            _ => tipo!
        };

        /// <summary>
        /// Receives the order's Id, since the card passes pedido.Id.
        /// </summary>
        private async Task AbrirDetalheAsync(int numero)
        {
            // If loading fails, the error goes to the screen's error panel and no window opens.
            var resultado = await _main.GetPedidoApi().ObterDetalheGerenciadorAsync(numero);
            if (!resultado.Success || resultado.Data == null)
            {
                MostrarErro(resultado.Error ?? "Não foi possível carregar o detalhe.");
                return;
            }

            // The dialog is modal and owned by the window that contains this control; the list is
            // not queried again after the dialog closes.
            var janela = new PedidoDetalheWindow(resultado.Data, _main)
            {
                Owner = Window.GetWindow(this)
            };
            janela.ShowDialog();
        }

        private async Task ReimprimirAsync(int numero)
        {
            // Reads the config again at click time, so a setting turned off after the screen
            // loaded still blocks the reprint.
            if (!ImpressaoEstaAtiva())
            {
                MessageBox.Show("A impressão está desativada nas configurações do ZaldeLia.",
                    "Impressão desativada", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (MessageBox.Show("Enviar solicitação de reimpressão deste comprovante?",
                "Reimprimir", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            var resultado = await _main.GetPedidoApi().ReimprimirGerenciadorAsync(numero);
            // The message is the server's Mensagem if present, otherwise Error, otherwise a
            // fallback; the icon depends only on Success.
            MessageBox.Show(resultado.Data?.Mensagem ?? resultado.Error ?? "Não foi possível reimprimir.",
                "Pedidos", MessageBoxButton.OK, resultado.Success ? MessageBoxImage.Information : MessageBoxImage.Warning);
        }

        private async Task CancelarAsync(int numero, string numeroPedido)
        {
            // The prompt shows the order number as the card does; the id goes to the API.
            if (MessageBox.Show($"Cancelar pedido #{numeroPedido}?\n\nEsta ação altera o status do pedido.",
                "Cancelar pedido", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;

            var resultado = await _main.GetPedidoApi().CancelarGerenciadorAsync(numero,
                new CancelarPedidoGerenciadorDTO { Motivo = "Cancelado pelo Gerenciador" });

            // On failure the error panel is shown and the list is left as it was; on success the
            // current page is queried again to show the new status and counters.
            if (!resultado.Success)
            {
                MostrarErro(resultado.Data?.Mensagem ?? resultado.Error ?? "Não foi possível cancelar.");
                return;
            }

            await ConsultarAsync();
        }

        private void MostrarErro(string texto)
        {
            // Shares the panel that ConsultarAsync hides at the start of each query.
            TxtErro.Text = texto;
            PainelErro.Visibility = Visibility.Visible;
        }

        private static string GetConfigPath()
            => System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZaldeLia.Servico"), "appsettings.Production.crypt.json");

        /// <summary>
        /// Returns true only when ImpressaoAtiva is JSON true, the number 1, or a string that trims
        /// to "true", "1" or "sim" (ignoring case). A missing file or key, a non-value node, or any
        /// exception gives false.
        /// </summary>
        private static bool ImpressaoEstaAtiva()
        {
            try
            {
                var configPath = GetConfigPath();
                if (!File.Exists(configPath)) return false;
                // AsObject throws when the root is not a JSON object; the catch turns that into
                // false.
                var root = JsonNode.Parse(File.ReadAllText(configPath))?.AsObject();
                if (root?["ImpressaoAtiva"] is not JsonValue valor) return false;
                if (valor.TryGetValue<bool>(out var booleano)) return booleano;
                // A numeric value counts as on only when it equals 1, so 0 or 2 give false.
                if (valor.TryGetValue<int>(out var numero)) return numero == 1;
                if (valor.TryGetValue<string>(out var texto))
                {
                    var limpo = (texto ?? string.Empty).Trim();
                    return limpo.Equals("true", StringComparison.OrdinalIgnoreCase) || limpo == "1" || limpo.Equals("sim", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch { return false; }
            return false;
        }

        private void MainScroll_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event moves exactly four lines, whatever the size of Delta; only its sign
            // picks the direction.
            for (var i = 0; i < 4; i++)
            {
                if (e.Delta < 0) MainScroll.LineDown();
                else MainScroll.LineUp();
            }
            // Marking the event handled stops the ScrollViewer from also doing its own wheel
            // scroll.
            e.Handled = true;
        }
    }
}
