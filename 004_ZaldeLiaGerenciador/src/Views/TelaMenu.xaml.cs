/*
 * Dashboard view that shows the background service's health, internet, API and timezone checks,
 * order counters and whether the ordering link is open, plus a grid of shortcut buttons. Every
 * read, navigation and service command goes through the owning MainWindow. The constructor loads
 * the markup, rebuilds the quick-action panel, then paints the status fields from the main
 * window's resolved state. AtualizarAutomationState first calls AtualizarHealth to fill everything
 * from the health snapshot, then overwrites the connectivity, timezone and service fields, so the
 * order of those two passes decides which values end up on screen. Size-changed handlers reflow
 * the card grids by width.
 */
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Gerenciador.Models;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZaldeLia.Gerenciador.Views
{
    public partial class TelaMenu : UserControl
    {
        /// <summary>
        /// Owning window; the control keeps no copy of the data it shows and asks this window for
        /// it on each refresh.
        /// </summary>
        private readonly MainWindow _main;
        /// <summary>
        /// Time of the last link-status query. It starts at MinValue, so the first AtualizarHealth
        /// call always starts a query.
        /// </summary>
        private DateTime _ultimaConsultaLinkUtc = DateTime.MinValue;

        public TelaMenu(MainWindow main)
        {
            // Must run first: the named elements used below are only assigned once the markup has
            // been loaded and connected.
            InitializeComponent();

            _main = main;

            ConfigurarAcoesRapidas();

            TxtEmpresa.Text = _main.ObterNomeEmpresa();

            // Passes the connectivity diagnosis explicitly; AtualizarAutomationState would fetch
            // the same thing itself if given null.
            AtualizarAutomationState(
                _main.ObterEstadoResolvidoAutomation(),
                _main.ObterDiagnosticoConectividade());
        }

        private void ConfigurarAcoesRapidas()
        {
            // If the card's child is not a StackPanel, the panel keeps whatever the markup put in
            // it and no shortcuts are built.
            if (AcoesRapidasCard.Child is not StackPanel painel)
                return;

            // Clearing first means a second call rebuilds the panel instead of appending a
            // duplicate set of shortcuts.
            painel.Children.Clear();
            painel.Children.Add(new TextBlock
            {
                Text = "AÇÕES RÁPIDAS",
                Style = (Style)FindResource("SectionLabelStyle")
            });
            var grid = new UniformGrid { Columns = 2, Margin = new Thickness(-4, 10, -4, 0) };
            grid.Children.Add(Atalho("Empresa", "Dados da empresa", "IconEmpresaGeometry", BtnEmpresa_Click));
            grid.Children.Add(Atalho("Serviço", "Gerenciar Automation", "IconServicoGeometry", BtnServico_Click));
            grid.Children.Add(Atalho("Caixa", "Configurar terminal", "IconCaixaGeometry", BtnCaixa_Click));
            grid.Children.Add(Atalho("Pendentes", "Pedidos aguardando", "IconPendentesGeometry", BtnAbrirTelaPendentes_Click));
            grid.Children.Add(Atalho("Pedidos", "Consultar pedidos recebidos", "IconPendentesGeometry", BtnPedidos_Click));
            var atendimento = Atalho("Atendimento", "Horários do link", "IconAtendimentoGeometry", BtnAtendimento_Click);
            atendimento.SetValue(UniformGrid.ColumnsProperty, 2);
            grid.Children.Add(atendimento);
            painel.Children.Add(grid);
        }

        /// <summary>
        /// Builds one shortcut button: a tinted 38×38 rounded square holding the icon, beside a
        /// bold title and a smaller secondary line. geometria is a resource key, and FindResource
        /// throws if that key or the style key cannot be found.
        /// </summary>
        private Button Atalho(string titulo, string descricao, string geometria, RoutedEventHandler click)
        {
            var button = new Button
            {
                Style = (Style)FindResource("PremiumQuickActionButton")
            };
            // Each call creates a new button, so each handler is attached once per button.
            button.Click += click;

            var conteudo = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            var iconShell = new Border
            {
                Width = 38,
                Height = 38,
                CornerRadius = new CornerRadius(9),
                Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 241, 241))
            };
            var iconBox = new Viewbox { Width = 20, Height = 20 };
            // Stretch.Fill makes the geometry fill the 20×20 Viewbox whatever coordinates it was
            // drawn in.
            iconBox.Child = new System.Windows.Shapes.Path
            {
                Data = (System.Windows.Media.Geometry)FindResource(geometria),
                Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(217, 47, 47)),
                StrokeThickness = 1.6,
                Stretch = System.Windows.Media.Stretch.Fill
            };
            iconShell.Child = iconBox;
            conteudo.Children.Add(iconShell);
            var textos = new StackPanel { Margin = new Thickness(11, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };
            textos.Children.Add(new TextBlock { Text = titulo, FontSize = 12, FontWeight = FontWeights.SemiBold });
            textos.Children.Add(new TextBlock
            {
                Text = descricao,
                FontSize = 10,
                Foreground = (System.Windows.Media.Brush)FindResource("TextSecondaryBrush"),
                Margin = new Thickness(0, 2, 0, 0)
            });
            conteudo.Children.Add(textos);

            button.Content = conteudo;
            return button;
        }

        /// <summary>
        /// Fills every dashboard field from a health snapshot that may be null; each field then
        /// falls back to "--", "Indisponível" or a start-up message. It also starts the link-status
        /// refresh, at most once a minute.
        /// </summary>
        public void AtualizarHealth(AutomationHealthView health, string status)
        {
            TxtEmpresa.Text = _main.ObterNomeEmpresa();

            // Only these loop states count as start-up phases; any other value, including a null
            // snapshot, gives null here and lets the status mapping decide.
            var inicializacao = health?.EstadoLoop switch
            {
                "WaitingForNetwork" => "Inicializando",
                "WaitingForApi" => "Aguardando API",
                "WaitingForDatabase" => "Aguardando banco",
                "Authenticating" => "Autenticando",
                "LoadingTimezone" => "Carregando configuração",
                _ => null
            };

            // The start-up phase wins only while start-up is not confirmed and the phase is known.
            // Example: StartupConcluido false, EstadoLoop "Authenticating", status "Healthy" gives
            // "Autenticando"; with an unlisted EstadoLoop the same status gives "Online".
            TxtAutomationStatus.Text = health?.StartupConcluido != true && inicializacao != null
                ? inicializacao
                : status switch
                {
                    "Healthy" => "Online",
                    "Recovering" => "Recuperando",
                    "InternetUnavailable" => "Sem internet",
                    "DatabaseUnavailable" => "Banco indisponível",
                    "ApiUnavailable" => "API indisponível",
                    "ServiceStopped" => "Serviço parado",
                    "AuthenticationError" => "Falha de autenticação",
                    "TimeZoneUnavailable" => "Timezone indisponível",
                    "OperationalStalled" => "Sem processamento",
                    "Critical" => "Falha crítica",
                    "AutomationStale" => "Sem resposta",
                    _ => "Indisponível"
                };
            // The color always follows status, even while the text shows a start-up phase.
            TxtAutomationStatus.Foreground = ObterBrushAutomation(status);
            // While start-up is not confirmed, which includes a null snapshot, the detail
            // describes the phase; a null or unlisted phase gives "Inicializando conexão...".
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
            // health.DatabaseDisponivel is only reached when ApiDisponivel == true, which implies
            // health is not null. API up with the database down reads "Banco indisponível" and is
            // painted as a warning below.
            TxtApiStatus.Text = health?.ApiDisponivel == true && health.DatabaseDisponivel
                ? "Conectada"
                : health?.ApiDisponivel == true
                    ? "Banco indisponível"
                    : "Indisponível";
            TxtApiStatus.Foreground = BrushResource(health?.ApiDisponivel != true
                ? "StatusDangerBrush"
                : health.DatabaseDisponivel
                    ? "StatusSuccessBrush"
                    : "StatusWarningBrush");
            TxtApiDetail.Text = "Última resposta: " + Formatar(health?.UltimaApiOkUtc);
            TxtTimezone.Text = string.IsNullOrWhiteSpace(health?.TimeZoneId) ? "Não informado" : health.TimeZoneId;
            TxtTimezoneStatus.Text = health?.TimeZoneCarregado == true ? "Carregado" : "Indisponível";
            TxtTimezoneStatus.Foreground = BrushResource(health?.TimeZoneCarregado == true ? "StatusSuccessBrush" : "StatusDangerBrush");
            // A null snapshot makes the whole chain null, so the ?? shows "--" instead of a count.
            TxtPendentes.Text = health?.QuantidadePendenteImpressao.ToString() ?? "--";
            TxtFila.Text = health?.QuantidadeApiQueueState.ToString() ?? "--";
            TxtComunicacao.Text = Formatar(health?.UltimaApiOkUtc);
            // The received and processed texts fall back to the "none in this run" message when
            // the timestamp is missing.
            TxtRecebido.Text = health?.UltimoPedidoRecebidoUtc is null
                ? "Nenhum pedido recebido nesta execução"
                : Formatar(health.UltimoPedidoRecebidoUtc);
            TxtProcessado.Text = health?.UltimoPedidoProcessadoUtc is null
                ? "Nenhum pedido processado nesta execução"
                : Formatar(health.UltimoPedidoProcessadoUtc);

            // Throttles the link query to once per minute. The timestamp is set before the call,
            // so refreshes that arrive while a query is still running do not start another. The
            // task is not awaited; its exceptions are caught inside.
            if (DateTime.UtcNow - _ultimaConsultaLinkUtc >= TimeSpan.FromMinutes(1))
            {
                _ultimaConsultaLinkUtc = DateTime.UtcNow;
                _ = AtualizarStatusLinkAsync();
            }
        }

        /// <summary>
        /// Refreshes the whole dashboard from the main window's resolved state. Internet, API and
        /// timezone fields then come from the connectivity diagnosis, fetched when null. Here null
        /// booleans mean "Verificando..." with the neutral brush.
        /// </summary>
        public void AtualizarAutomationState(
            AutomationResolvedState resolved,
            GerenciadorConnectivityState connectivity = null)
        {
            // Runs first so the counters, last-order times and link throttle are handled; the
            // fields below replace what it wrote.
            AtualizarHealth(resolved.Health, resolved.Status);

            connectivity ??= _main.ObterDiagnosticoConectividade();

            TxtInternetStatus.Text = connectivity.InternetDisponivel == true
                ? "Disponível"
                : connectivity.InternetDisponivel == false
                    ? "Indisponível"
                    : "Verificando...";
            TxtInternetStatus.Foreground = BrushResource(connectivity.InternetDisponivel == true
                ? "StatusSuccessBrush"
                : connectivity.InternetDisponivel == false
                    ? "StatusDangerBrush"
                    : "StatusNeutralBrush");
            TxtInternetDetail.Text = "Último acesso: " + Formatar(connectivity.UltimaInternetOkUtc);

            TxtApiStatus.Text = connectivity.ApiDisponivel == true
                ? "Conectada"
                : connectivity.ApiDisponivel == false
                    ? "Indisponível"
                    : "Verificando...";
            TxtApiStatus.Foreground = BrushResource(connectivity.ApiDisponivel == true
                ? "StatusSuccessBrush"
                : connectivity.ApiDisponivel == false
                    ? "StatusDangerBrush"
                    : "StatusNeutralBrush");
            TxtApiDetail.Text = "Última resposta: " + Formatar(connectivity.UltimaApiOkUtc);

            // Unlike AtualizarHealth, only null counts as missing here, so an empty id is shown as
            // empty.
            TxtTimezone.Text = connectivity.TimeZoneId ?? "Não informado";
            TxtTimezoneStatus.Text = connectivity.TimeZoneDisponivel ? "Carregado" : "Indisponível";
            TxtTimezoneStatus.Foreground = BrushResource(connectivity.TimeZoneDisponivel
                ? "StatusSuccessBrush"
                : "StatusDangerBrush");

            // The resolved title and detail replace any start-up text. The color mapping also
            // differs: start and stop pending are warnings, and every unlisted status is danger
            // rather than neutral.
            TxtAutomationStatus.Text = resolved.Titulo;
            TxtAutomationDetail.Text = resolved.Detalhe;
            TxtAutomationStatus.Foreground = resolved.Status switch
            {
                "Healthy" => BrushResource("StatusSuccessBrush"),
                "Recovering" => BrushResource("StatusWarningBrush"),
                "StartPending" => BrushResource("StatusWarningBrush"),
                "StopPending" => BrushResource("StatusWarningBrush"),
                _ => BrushResource("StatusDangerBrush")
            };

            // With no manual action the button is both hidden and disabled, and the switch below
            // leaves its content empty.
            BtnAutomationAction.Visibility = resolved.Acao == AutomationManualAction.Nenhuma
                ? Visibility.Collapsed
                : Visibility.Visible;
            BtnAutomationAction.IsEnabled = resolved.Acao != AutomationManualAction.Nenhuma;
            BtnAutomationAction.Content = resolved.Acao switch
            {
                AutomationManualAction.Iniciar => "▶ Iniciar serviço",
                AutomationManualAction.Parar => "■ Parar serviço",
                AutomationManualAction.Reiniciar => "↻ Reiniciar serviço",
                AutomationManualAction.Gerenciar => "Gerenciar serviço",
                _ => ""
            };
        }

        /// <summary>
        /// Reads the resolved state again at click time, so the action matches the service's
        /// current state, not an older label. Gerenciar just opens the service screen. Other
        /// actions disable the button, show a progress label, await the command, report the result,
        /// then refresh the dashboard, which restores the button's visibility, enabled state and
        /// label.
        /// </summary>
        private async void BtnAutomationAction_Click(object sender, RoutedEventArgs e)
        {
            var resolved = _main.ObterEstadoResolvidoAutomation();

            if (resolved.Acao == AutomationManualAction.Gerenciar)
            {
                _main.AbrirServico();
                return;
            }

            BtnAutomationAction.IsEnabled = false;
            var acaoOriginal = resolved.Acao;
            BtnAutomationAction.Content = acaoOriginal switch
            {
                AutomationManualAction.Iniciar => "Iniciando...",
                AutomationManualAction.Parar => "Parando...",
                AutomationManualAction.Reiniciar => "Reiniciando...",
                _ => "Aguarde..."
            };

            // An action outside the three commands counts as a failure and gets the warning
            // message.
            var sucesso = acaoOriginal switch
            {
                AutomationManualAction.Iniciar => await _main.IniciarAutomationManualAsync(),
                AutomationManualAction.Parar => await _main.PararAutomationManualAsync(),
                AutomationManualAction.Reiniciar => await _main.ReiniciarAutomationManualAsync(),
                _ => false
            };

            // The success verb is "iniciado" for Iniciar, "parado" for Parar and "reiniciado" for
            // anything else; only Reiniciar reaches that last case with sucesso true.
            MessageBox.Show(
                sucesso
                    ? $"ZaldeLia Automation {(acaoOriginal == AutomationManualAction.Iniciar ? "iniciado" : acaoOriginal == AutomationManualAction.Parar ? "parado" : "reiniciado")} com sucesso."
                    : "Não foi possível concluir a ação no ZaldeLia Automation. Verifique as permissões e os detalhes do serviço.",
                "ZaldeLia Automation",
                MessageBoxButton.OK,
                sucesso ? MessageBoxImage.Information : MessageBoxImage.Warning);

            AtualizarAutomationState(_main.ObterEstadoResolvidoAutomation());
        }

        /// <summary>
        /// Looks up the key in application resources instead of this control's tree, which lets the
        /// static helpers use it. A missing key throws.
        /// </summary>
        private static System.Windows.Media.Brush BrushResource(string key)
        {
            return (System.Windows.Media.Brush)Application.Current.FindResource(key);
        }

        /// <summary>
        /// Color for the status text in AtualizarHealth. AuthenticationError, TimeZoneUnavailable
        /// and unknown values fall to neutral; AtualizarAutomationState later repaints this text
        /// with its own mapping.
        /// </summary>
        private static System.Windows.Media.Brush ObterBrushAutomation(string status)
        {
            return status switch
            {
                "Healthy" => BrushResource("StatusSuccessBrush"),
                "Recovering" => BrushResource("StatusWarningBrush"),
                "DatabaseUnavailable" => BrushResource("StatusWarningBrush"),
                "InternetUnavailable" or "ApiUnavailable" or "ServiceStopped" or "OperationalStalled" or "Critical" or "AutomationStale" => BrushResource("StatusDangerBrush"),
                _ => BrushResource("StatusNeutralBrush")
            };
        }

        /// <summary>
        /// Queries the ordering-link schedule and writes the link card. A failed result, a missing
        /// payload or any exception all show the neutral "Não foi possível verificar" text. It is
        /// started from AtualizarHealth, which touches controls on the UI thread, so the code after
        /// the await updates the controls there too.
        /// </summary>
        private async Task AtualizarStatusLinkAsync()
        {
            try
            {
                var result = await _main.GetAtendimentoApi().ObterStatusAsync();

                if (!result.Success || result.Data is null)
                {
                    TxtLinkStatus.Text = "Não foi possível verificar";
                    TxtLinkStatus.Foreground = BrushResource("StatusNeutralBrush");
                    TxtLinkDetail.Text = "Status do atendimento indisponível.";
                    return;
                }

                // When the link is open, AbertoAgora decides the text regardless of Status; an
                // unlisted status reads as not verifiable.
                TxtLinkStatus.Text = result.Data.AbertoAgora
                    ? "Aberto para pedidos"
                    : result.Data.Status switch
                    {
                        "ClosedManual" => "Fechado manualmente",
                        "ClosedSpecialEvent" => "Fechado por evento especial",
                        "ClosedOutsideSchedule" => "Fechado fora do horário",
                        "ClosedWeekday" => "Fechado hoje",
                        "NoSchedule" => "Sem configuração",
                        _ => "Não foi possível verificar"
                    };
                TxtLinkStatus.Foreground = ObterBrushLink(result.Data.Status, result.Data.AbertoAgora);

                // Joins today's periods with " | ". Example: two periods give "11:00 às 14:00 |
                // 18:00 às 23:00"; with no periods the string is empty.
                var periodos = string.Join(" | ", result.Data.HorariosHoje.Select(x => $"{x.HoraInicio:hh\\:mm} às {x.HoraFim:hh\\:mm}"));
                // Open: today's periods plus the closing time if known. Closed: the reason text
                // plus the next opening as day/month and hour, if known.
                TxtLinkDetail.Text = result.Data.AbertoAgora
                    ? periodos + (result.Data.FechaAs.HasValue ? $" • Fecha às {result.Data.FechaAs:hh\\:mm}" : "")
                    : result.Data.MotivoStatus + (result.Data.ProximaAberturaLocal.HasValue ? $" Próxima abertura: {result.Data.ProximaAberturaLocal:dd/MM HH\\:mm}" : "");
            }
            catch
            {
                TxtLinkStatus.Text = "Não foi possível verificar";
                TxtLinkStatus.Foreground = BrushResource("StatusNeutralBrush");
                TxtLinkDetail.Text = "Status do atendimento indisponível.";
            }
        }

        /// <summary>
        /// Chooses the column count from the grid's new width. Example: 1100 gives 5, 900 gives 3,
        /// 600 gives 2 and 519 gives 1.
        /// </summary>
        private void StatusCardsGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is not UniformGrid grid)
                return;

            grid.Columns = e.NewSize.Width >= 1050
                ? 5
                : e.NewSize.Width >= 800
                    ? 3
                    : e.NewSize.Width >= 520
                        ? 2
                        : 1;
        }

        /// <summary>
        /// Same idea with lower thresholds. Example: 760 gives 3, 600 gives 2 and 499 gives 1.
        /// </summary>
        private void ProcessingCardsGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is not UniformGrid grid)
                return;

            grid.Columns = e.NewSize.Width >= 760
                ? 3
                : e.NewSize.Width >= 500
                    ? 2
                    : 1;
        }

        /// <summary>
        /// Places the last-order card and the quick-actions card. They are found by name through
        /// the grid; if either is not a Border, the layout is left as it is.
        /// </summary>
        private void UltimoAcoesGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is not Grid grid)
                return;

            if (grid.FindName("UltimoPedidoCard") is not Border ultimoPedido ||
                grid.FindName("AcoesRapidasCard") is not Border acoesRapidas)
                return;

            // Below 760 wide, the cards stack: both span two columns, and the quick-actions card
            // moves to the second row with a larger top margin. Otherwise they sit side by side in
            // row 0.
            var narrow = e.NewSize.Width < 760;

            Grid.SetRow(ultimoPedido, 0);
            Grid.SetColumn(ultimoPedido, 0);
            Grid.SetColumnSpan(ultimoPedido, narrow ? 2 : 1);

            Grid.SetRow(acoesRapidas, narrow ? 1 : 0);
            Grid.SetColumn(acoesRapidas, narrow ? 0 : 1);
            Grid.SetColumnSpan(acoesRapidas, narrow ? 2 : 1);

            ultimoPedido.Margin = new Thickness(6);
            acoesRapidas.Margin = narrow ? new Thickness(6, 12, 6, 6) : new Thickness(6);
        }

        /// <summary>
        /// An open link is always success. Closed by schedule or without a schedule is a warning,
        /// closed manually or by a special event is danger, and anything else is neutral.
        /// </summary>
        private static System.Windows.Media.Brush ObterBrushLink(string status, bool abertoAgora)
        {
            if (abertoAgora)
                return BrushResource("StatusSuccessBrush");

            return status switch
            {
                "ClosedOutsideSchedule" or "ClosedWeekday" or "NoSchedule" => BrushResource("StatusWarningBrush"),
                "ClosedManual" or "ClosedSpecialEvent" => BrushResource("StatusDangerBrush"),
                _ => BrushResource("StatusNeutralBrush")
            };
        }

        /// <summary>
        /// Converts to local time and shows only hours, minutes and seconds, without the date. Null
        /// gives "--". DateTime.ToLocalTime treats an Unspecified kind as UTC.
        /// </summary>
        private static string Formatar(DateTime? value)
        {
            return value?.ToLocalTime().ToString("HH:mm:ss") ?? "--";
        }
        /// <summary>
        /// The shortcut handlers only delegate navigation to the main window. They are attached in
        /// Atalho, and BtnAtendimento_Click is also attached to a button declared in the markup.
        /// </summary>
        private void BtnEmpresa_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirEmpresa();
        }

        private void BtnServico_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirServico();
        }

        private void BtnCaixa_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirCaixa();
        }

        private void BtnAbrirTelaPendentes_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirPendentes();
        }

        private void BtnPedidos_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirPedidos();
        }

        private void BtnAtendimento_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirAtendimento();
        }

        /// <summary>
        /// Each wheel event scrolls four lines in the direction given by the sign of Delta; a Delta
        /// of 0 scrolls up. Marking the event handled stops the normal wheel scrolling of the
        /// viewer and of elements inside it, so the page does not move twice.
        /// </summary>
        private void MainScroll_PreviewMouseWheel(
            object sender,
            System.Windows.Input.MouseWheelEventArgs e)
        {
            for (int i = 0; i < 4; i++)
            {
                if (e.Delta < 0)
                {
                    MainScroll.LineDown();
                }
                else
                {
                    MainScroll.LineUp();
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Replaces the current view with a new login screen bound to the same main window.
        /// </summary>
        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            _main.NavegarPara(new TelaLogin(_main));
        }

        public void AtualizarContadorPendentesPublico()
        {
        }
    }
}
