/*
 * Renders the manager's main dashboard from an automation health snapshot and builds the
 * quick-action shortcuts in code. The constructor builds the shortcuts and then renders the
 * snapshot the main window currently holds, and AtualizarHealth can be called again with each
 * newer snapshot. Each call turns the status codes into Portuguese labels and theme brushes, and
 * at most once a minute it also starts a background query of the service-link status. The
 * SizeChanged handlers re-flow the card grids by width. The button handlers hand navigation to the
 * main window.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Gerenciador.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZaldeLia.Gerenciador.Views
{
    public partial class TelaMenu : UserControl
    {
        /// <summary>
        /// Owning window; it supplies the company name, the health snapshot, the attendance API and
        /// every navigation.
        /// </summary>
        private readonly MainWindow _main;
        /// <summary>
        /// When the link status was last queried. It starts at DateTime.MinValue, so the first
        /// AtualizarHealth call always starts a query.
        /// </summary>
        private DateTime _ultimaConsultaLinkUtc = DateTime.MinValue;

        public TelaMenu(MainWindow main)
        {
            InitializeComponent();
            _main = main;
            ConfigurarAcoesRapidas();
            TxtEmpresa.Text = _main.ObterNomeEmpresa();
            var health = _main.ObterHealthAutomation();
            AtualizarHealth(health, health?.Status ?? "Recovering");
        }

        /// <summary>
        /// Replaces whatever the quick-actions card holds with a heading and a two-column grid of
        /// shortcut buttons. It does nothing if the card's child is not a StackPanel.
        /// </summary>
        private void ConfigurarAcoesRapidas()
        {
            if (AcoesRapidasCard.Child is not StackPanel panel)
                return;

            panel.Children.Clear();
            panel.Children.Add(new TextBlock
            {
                Text = "AÇÕES RÁPIDAS",
                Style = (Style)FindResource("SectionLabelStyle")
            });

            // The negative side margins let the buttons' own margins line up with the card edges.
            var grid = new UniformGrid { Columns = 2, Margin = new Thickness(-4, 10, -4, 0) };
            grid.Children.Add(Atalho("Empresa", "Dados da empresa", "IconEmpresaGeometry", BtnEmpresa_Click));
            grid.Children.Add(Atalho("Serviço", "Gerenciar Automation", "IconServicoGeometry", BtnServico_Click));
            grid.Children.Add(Atalho("Caixa", "Configurar terminal", "IconCaixaGeometry", BtnCaixa_Click));
            grid.Children.Add(Atalho("Pendentes", "Pedidos aguardando", "IconPendentesGeometry", BtnAbrirTelaPendentes_Click));
            grid.Children.Add(Atalho("Pedidos", "Consultar pedidos recebidos", "IconPendentesGeometry", BtnPedidos_Click));
            var atendimentoButton = Atalho("Atendimento", "Horários do link",
                "IconAtendimentoGeometry", BtnAtendimento_Click);
            atendimentoButton.SetValue(UniformGrid.ColumnsProperty, 2);
            grid.Children.Add(atendimentoButton);
            panel.Children.Add(grid);
        }

        /// <summary>
        /// Builds one shortcut button: a tinted 38x38 rounded icon tile beside a title and a
        /// smaller secondary description. The geometry and style keys are looked up with
        /// FindResource, which throws if a key is missing.
        /// </summary>
        private Button Atalho(string titulo, string descricao, string geometria, RoutedEventHandler click)
        {
            var button = new Button { Style = (Style)FindResource("PremiumQuickActionButton") };
            button.Click += click;
            var content = new StackPanel { Orientation = Orientation.Horizontal };
            var icon = new Border
            {
                Width = 38,
                Height = 38,
                CornerRadius = new CornerRadius(9),
                Background = new SolidColorBrush(Color.FromRgb(255, 241, 241))
            };
            var viewbox = new Viewbox { Width = 20, Height = 20 };
            viewbox.Child = new Path
            {
                Data = (Geometry)FindResource(geometria),
                Stroke = new SolidColorBrush(Color.FromRgb(217, 47, 47)),
                StrokeThickness = 1.6,
                Stretch = Stretch.Uniform
            };
            icon.Child = viewbox;
            content.Children.Add(icon);

            var texts = new StackPanel { Margin = new Thickness(11, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };
            texts.Children.Add(new TextBlock { Text = titulo, FontSize = 12, FontWeight = FontWeights.SemiBold });
            texts.Children.Add(new TextBlock
            {
                Text = descricao,
                FontSize = 10,
                Foreground = (System.Windows.Media.Brush)FindResource("TextSecondaryBrush"),
                Margin = new Thickness(0, 2, 0, 0)
            });
            content.Children.Add(texts);
            button.Content = content;
            return button;
        }
        /// <summary>
        /// Refreshes every dashboard field from the snapshot. A null health is accepted: most
        /// fields then show "--", "Indisponível" or the startup text, and status alone drives the
        /// automation label and colour.
        /// </summary>
        public void AtualizarHealth(AutomationHealthView health, string status)
        {
            // The company name is re-read on each refresh, so a change made elsewhere shows up on
            // the next health update.
            TxtEmpresa.Text = _main.ObterNomeEmpresa();

            // Maps the startup loop stage to a short label. Unknown or null stages give null,
            // which makes the status mapping below take over.
            var startupStage = health?.EstadoLoop switch
            {
                "WaitingForNetwork" => "Inicializando",
                "WaitingForApi" => "Aguardando API",
                "WaitingForDatabase" => "Aguardando banco",
                "Authenticating" => "Autenticando",
                "LoadingTimezone" => "Carregando configuração",
                _ => null
            };

            // The startup stage wins only while startup is not complete and the stage is known.
            // Example: StartupConcluido false and EstadoLoop "WaitingForApi" show "Aguardando API"
            // whatever the status. With null health and status "Recovering", the label is
            // "Recuperando".
            TxtAutomationStatus.Text = health?.StartupConcluido != true && startupStage != null
                ? startupStage : status switch
            {
                "Healthy" => "Online",
                "Recovering" => "Recuperando",
                "InternetUnavailable" => "Sem internet",
                "ApiUnavailable" => "API indisponível",
                "DatabaseUnavailable" => "Banco indisponível",
                "ServiceStopped" => "Serviço parado",
                "AuthenticationError" => "Falha de autenticação",
                "TimeZoneUnavailable" => "Timezone indisponível",
                "OperationalStalled" => "Sem processamento",
                "Critical" => "Falha crítica",
                "AutomationStale" => "Sem resposta",
                _ => "Indisponível"
            };
            // The colour always follows status, even when the label above shows a startup stage
            // instead.
            TxtAutomationStatus.Foreground = ObterBrushAutomation(status);
            // Before startup completes, including when health is null, the detail describes the
            // loop stage and falls back to "Inicializando conexão...". After that it only tells
            // healthy from not healthy.
            TxtAutomationDetail.Text = health?.StartupConcluido != true
                ? health?.EstadoLoop switch
                {
                    "WaitingForNetwork" => "Aguardando conexão de rede...",
                    "WaitingForApi" => "Aguardando API ZaldeLia...",
                    "WaitingForDatabase" => "Aguardando banco...",
                    "Authenticating" => "Autenticando...",
                    "LoadingTimezone" => "Carregando configuração...",
                    _ => "Inicializando conexão..."
                }
                : status == "Healthy" ? "Funcionando normalmente" : "Verifique o painel de notificações";

            TxtInternetStatus.Text = health?.InternetDisponivel == true ? "Disponível" : "Indisponível";
            TxtInternetStatus.Foreground = BrushResource(health?.InternetDisponivel == true ? "StatusSuccessBrush" : "StatusDangerBrush");
            TxtInternetDetail.Text = "Último acesso: " + Formatar(health?.UltimaInternetOkUtc);

            // Three outcomes: API and database up gives "Conectada", API up with the database down
            // gives "Banco indisponível", and anything else gives "Indisponível".
            TxtApiStatus.Text = health?.ApiDisponivel == true && health.DatabaseDisponivel
                ? "Conectada" : health?.ApiDisponivel == true ? "Banco indisponível" : "Indisponível";
            // Once ApiDisponivel is true, health is known to be non-null, so reading
            // DatabaseDisponivel directly is reached only in that case.
            TxtApiStatus.Foreground = BrushResource(health?.ApiDisponivel != true ? "StatusDangerBrush" : health.DatabaseDisponivel ? "StatusSuccessBrush" : "StatusWarningBrush");
            TxtApiDetail.Text = "Última resposta: " + Formatar(health?.UltimaApiOkUtc);

            TxtTimezone.Text = string.IsNullOrWhiteSpace(health?.TimeZoneId) ? "Não informado" : health.TimeZoneId;
            TxtTimezoneStatus.Text = health?.TimeZoneCarregado == true ? "Carregado" : "Indisponível";
            TxtTimezoneStatus.Foreground = BrushResource(health?.TimeZoneCarregado == true ? "StatusSuccessBrush" : "StatusDangerBrush");

            // With a null snapshot the conditional chain yields null and the counter shows "--".
            TxtPendentes.Text = health?.QuantidadePendenteImpressao.ToString() ?? "--";
            TxtFila.Text = health?.QuantidadeApiQueueState.ToString() ?? "--";
            TxtComunicacao.Text = Formatar(health?.UltimaApiOkUtc);
            TxtRecebido.Text = health?.UltimoPedidoRecebidoUtc.HasValue == true
                ? Formatar(health.UltimoPedidoRecebidoUtc)
                : "Nenhum pedido recebido nesta execução";
            TxtProcessado.Text = health?.UltimoPedidoProcessadoUtc.HasValue == true
                ? Formatar(health.UltimoPedidoProcessadoUtc)
                : "Nenhum pedido processado nesta execução";

            // Link status is a network call, so it is throttled to one start per minute however
            // often health updates arrive. The task is discarded on purpose because
            // AtualizarStatusLinkAsync catches its own failures.
            if (DateTime.UtcNow - _ultimaConsultaLinkUtc >= TimeSpan.FromMinutes(1))
            {
                _ultimaConsultaLinkUtc = DateTime.UtcNow;
                _ = AtualizarStatusLinkAsync();
            }
        }

        /// <summary>
        /// Looks up application-level resources so the static helpers work without this control's
        /// resource scope.
        /// </summary>
        private static Brush BrushResource(string key) => (Brush)Application.Current.FindResource(key);

        /// <summary>
        /// Green for healthy, amber for recoverable states and for a missing database, red for
        /// outages, neutral for anything unlisted, such as "AuthenticationError".
        /// </summary>
        private static Brush ObterBrushAutomation(string? status) => status switch
        {
            "Healthy" => BrushResource("StatusSuccessBrush"),
            "Recovering" => BrushResource("StatusWarningBrush"),
            "DatabaseUnavailable" => BrushResource("StatusWarningBrush"),
            "InternetUnavailable"
            or "ApiUnavailable"
            or "ServiceStopped"
            or "OperationalStalled"
            or "Critical"
            or "AutomationStale" => BrushResource("StatusDangerBrush"),
            _ => BrushResource("StatusNeutralBrush")
        };

        /// <summary>
        /// Shows whether the public order link is open now. Any failed response, missing data or
        /// exception leaves the same "could not verify" text in neutral colour.
        /// </summary>
        private async Task AtualizarStatusLinkAsync()
        {
            try
            {
                var response = await _main.GetAtendimentoApi().ObterStatusAsync();
                if (!response.Success || response.Data == null)
                {
                    TxtLinkStatus.Text = "Não foi possível verificar";
                    TxtLinkStatus.Foreground = BrushResource("StatusNeutralBrush");
                    TxtLinkDetail.Text = "Status do atendimento indisponível.";
                    return;
                }

                var data = response.Data;
                // When the link is open, that alone picks the text and Status is ignored.
                // Otherwise each closure reason has its own label.
                TxtLinkStatus.Text = data.AbertoAgora ? "Aberto para pedidos" : data.Status switch
                {
                    "ClosedManual" => "Fechado manualmente",
                    "ClosedSpecialEvent" => "Fechado por evento especial",
                    "ClosedOutsideSchedule" => "Fechado fora do horário",
                    "ClosedWeekday" => "Fechado hoje",
                    "NoSchedule" => "Sem configuração",
                    _ => "Não foi possível verificar"
                };
                TxtLinkStatus.Foreground = ObterBrushLink(data.Status, data.AbertoAgora);
                // Today's ranges are joined with " | ", for example "08:00 às 12:00 | 14:00 às
                // 18:00". An empty list gives an empty string.
                var horarios = string.Join(" | ", data.HorariosHoje.Select(x =>
                    $"{x.HoraInicio:hh\\:mm} às {x.HoraFim:hh\\:mm}"));
                // Open: the ranges plus the closing time when known. Closed: the reason plus the
                // next opening as day/month hour:minute when known.
                TxtLinkDetail.Text = data.AbertoAgora
                    ? $"{horarios}{(data.FechaAs.HasValue ? $" • Fecha às {data.FechaAs:hh\\:mm}" : "")}"
                    : $"{data.MotivoStatus}{(data.ProximaAberturaLocal.HasValue ? $" Próxima abertura: {data.ProximaAberturaLocal:dd/MM HH\\:mm}" : "")}";
            }
            catch
            {
                TxtLinkStatus.Text = "Não foi possível verificar";
                TxtLinkStatus.Foreground = BrushResource("StatusNeutralBrush");
                TxtLinkDetail.Text = "Status do atendimento indisponível.";
            }
        }

        private void StatusCardsGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is not UniformGrid grid) return;
            // Width breakpoints for the status cards. Example: 900 pixels wide is below 1050 and
            // at least 800, so 3 columns.
            grid.Columns = e.NewSize.Width >= 1050 ? 5 : e.NewSize.Width >= 800 ? 3 : e.NewSize.Width >= 520 ? 2 : 1;
        }

        private void ProcessingCardsGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is not UniformGrid grid) return;
            // Example: 600 pixels wide gives 2 columns, and anything under 500 gives one.
            grid.Columns = e.NewSize.Width >= 760 ? 3 : e.NewSize.Width >= 500 ? 2 : 1;
        }

        private void UltimoAcoesGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is not Grid grid)
                return;

            // Both cards are found by name through the grid's name scope. If either is missing,
            // the layout is left untouched.
            if (grid.FindName("UltimoPedidoCard") is not Border pedidoCard ||
                grid.FindName("AcoesRapidasCard") is not Border acoesCard)
                return;

            // Below 760 pixels the two cards stack, each spanning both columns, with the quick
            // actions moved to the second row. At 760 or more they sit side by side in row 0.
            var stacked = e.NewSize.Width < 760;
            Grid.SetRow(pedidoCard, 0);
            Grid.SetColumn(pedidoCard, 0);
            Grid.SetColumnSpan(pedidoCard, stacked ? 2 : 1);

            Grid.SetRow(acoesCard, stacked ? 1 : 0);
            Grid.SetColumn(acoesCard, stacked ? 0 : 1);
            Grid.SetColumnSpan(acoesCard, stacked ? 2 : 1);

            pedidoCard.Margin = new Thickness(6);
            // Extra top margin separates the stacked cards vertically.
            acoesCard.Margin = stacked
                ? new Thickness(6, 12, 6, 6)
                : new Thickness(6);
        }

        /// <summary>
        /// Open always shows green. When closed, schedule-related reasons show amber, deliberate
        /// closures show red, and unknown reasons show neutral.
        /// </summary>
        private static Brush ObterBrushLink(string? status, bool abertoAgora) => abertoAgora
            ? BrushResource("StatusSuccessBrush")
            : status switch
            {
                "ClosedOutsideSchedule" or "ClosedWeekday" or "NoSchedule" => BrushResource("StatusWarningBrush"),
                "ClosedManual" or "ClosedSpecialEvent" => BrushResource("StatusDangerBrush"),
                _ => BrushResource("StatusNeutralBrush")
            };

        /// <summary>
        /// Shows only the local time of day, without a date, and "--" for null.
        /// DateTime.ToLocalTime treats an unspecified Kind as UTC.
        /// </summary>
        private static string Formatar(DateTime? value) => value?.ToLocalTime().ToString("HH:mm:ss") ?? "--";

        private void BtnEmpresa_Click(object sender, RoutedEventArgs e) => _main.AbrirEmpresa();
        private void BtnServico_Click(object sender, RoutedEventArgs e) => _main.AbrirServico();
        private void BtnCaixa_Click(object sender, RoutedEventArgs e) => _main.AbrirCaixa();
        private void BtnAbrirTelaPendentes_Click(object sender, RoutedEventArgs e) => _main.AbrirPendentes();
        private void BtnPedidos_Click(object sender, RoutedEventArgs e) => _main.AbrirPedidos();
        private void BtnAtendimento_Click(object sender, RoutedEventArgs e) => _main.AbrirAtendimento();
        /// <summary>
        /// Logging out navigates to a fresh login screen that shares the same main window.
        /// </summary>
        private void BtnLogout_Click(object sender, RoutedEventArgs e) => _main.NavegarPara(new TelaLogin(_main));
        /// <summary>
        /// Scrolls four lines per wheel event in the direction of Delta, ignoring its size. A zero
        /// Delta scrolls up. Marking the event handled stops the ScrollViewer from also applying
        /// its default scroll.
        /// </summary>
        private void MainScroll_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            const int linhas = 4;
            for (var i = 0; i < linhas; i++)
            {
                if (e.Delta < 0)
                    MainScroll.LineDown();
                else
                    MainScroll.LineUp();
            }

            e.Handled = true;
        }

        public void AtualizarContadorPendentesPublico() { }
    }
}
