/*
 * Builds a WPF screen that shows and edits when online ordering is open, using the atendimento API
 * exposed by the main window. Loading runs three independent fetches (current status, weekly
 * schedule, special dates), and each one fills its own section or shows its own error state. The
 * weekly editor and the special-event dialog are both built in code. Both reuse AdicionarLinha for
 * start/end time rows and read them back through TentarObterHorario before saving. Time boxes get
 * custom keyboard and paste handling that keeps their text in HH:mm form, with typing progress
 * held in a per-box state object kept in the box's Tag.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.ViewModels;
using System.Windows.Input;
using System.Media;

namespace ZaldeLia.Gerenciador.Views
{
    public partial class TelaAtendimento : UserControl
    {
        /// <summary>
        /// Owner window that supplies the API client and the technical error log used by every load
        /// and save.
        /// </summary>
        private readonly MainWindow _main;
        /// <summary>
        /// Last weekly schedule from the API; SalvarSemanaAsync edits this same object in place and
        /// sends it back.
        /// </summary>
        private DiaAtendimentoSemanalViewModel? _semana;
        /// <summary>
        /// Last special-date list from the API, read only by RenderEspeciais.
        /// </summary>
        private CalendarioAtendimentoViewModel? _especiais;
        /// <summary>
        /// Last status from the API; besides driving the header, its DataLocal is the default date
        /// for a new special event.
        /// </summary>
        private AtendimentoStatusDto? _status;
        /// <summary>
        /// One entry per rendered weekday, linking the day number to its open toggle, its panel of
        /// time rows and its status label, so SalvarSemanaAsync can read the cards back without
        /// walking the visual tree.
        /// </summary>
        private readonly List<(short Dia, CheckBox Ativo, StackPanel Horarios, TextBlock StatusTexto)> _editores = new();

        public TelaAtendimento(MainWindow main)
        {
            InitializeComponent();
            _main = main;
            // The refresh runs each time Loaded fires, so adding the control back to a visual tree
            // reloads all three sections.
            Loaded += async (_, _) => await AtualizarAsync();
        }

        /// <summary>
        /// FindResource throws when the key is absent, so every brush key used here must exist in
        /// the application resources.
        /// </summary>
        private static System.Windows.Media.Brush BrushResource(string key)
            => (System.Windows.Media.Brush)System.Windows.Application.Current.FindResource(key);
        /// <summary>
        /// Unlike BrushResource, a missing key yields null, which leaves the element with its
        /// default style.
        /// </summary>
        private static Style? StyleResource(string key)
            => System.Windows.Application.Current.TryFindResource(key) as Style;

        /// <summary>
        /// The three loads run one after another, each catching its own failure, so an error in one
        /// section still lets the others refresh. Status loads first so _status is current before
        /// any later use of its date.
        /// </summary>
        private async Task AtualizarAsync()
        {
            var api = _main.GetAtendimentoApi();
            await AtualizarStatusAsync(api);
            await AtualizarSemanaAsync(api);
            await AtualizarEspeciaisAsync(api);
        }

        private async Task AtualizarStatusAsync(ZaldeLia.Core.DTOs.API.AtendimentoApi api)
        {
            try
            {
                var result = await api.ObterStatusAsync();
                // A call that reports failure, or succeeds with no data, is shown the same way as
                // an exception, except that only exceptions are logged.
                if (result.Success && result.Data != null)
                {
                    _status = result.Data;
                    AtualizarStatus(_status);
                }
                else
                {
                    MostrarErroStatus();
                }
            }
            catch (Exception ex)
            {
                _main.RegistrarErroTecnico("Atendimento.Status", ex);
                MostrarErroStatus();
            }
        }

        private async Task AtualizarSemanaAsync(ZaldeLia.Core.DTOs.API.AtendimentoApi api)
        {
            try
            {
                var result = await api.ObterSemanaAsync();
                if (!result.Success || result.Data == null)
                {
                    MostrarErroSemana();
                    return;
                }
                _semana = result.Data;
                RenderSemana();
            }
            catch (Exception ex)
            {
                _main.RegistrarErroTecnico("Atendimento.Semana", ex);
                MostrarErroSemana();
            }
        }

        private async Task AtualizarEspeciaisAsync(ZaldeLia.Core.DTOs.API.AtendimentoApi api)
        {
            try
            {
                var result = await api.ObterEspeciaisAsync();
                if (!result.Success || result.Data == null)
                {
                    MostrarErroEspeciais();
                    return;
                }
                _especiais = result.Data;
                RenderEspeciais();
            }
            catch (Exception ex)
            {
                _main.RegistrarErroTecnico("Atendimento.Especiais", ex);
                MostrarErroEspeciais();
            }
        }

        /// <summary>
        /// Maps the status to header text, colour, badge and button state. For example, with
        /// AbertoAgora false and Status "ClosedManual" the header reads "Fechado manualmente" in
        /// the danger brush, the badge says FECHADO on the manual/special background, and only
        /// Reativar is enabled.
        /// </summary>
        private void AtualizarStatus(AtendimentoStatusDto s)
        {
            TxtStatus.Text = s.AbertoAgora ? "Aberto para pedidos"
                : s.Status switch
                {
                    "ClosedManual" => "Fechado manualmente",
                    "ClosedSpecialEvent" => "Fechado por evento especial",
                    "ClosedOutsideSchedule" => "Fechado fora do horário",
                    "ClosedWeekday" => "Fechado hoje",
                    "NoSchedule" => "Sem configuração",
                    _ => "Fechado"
                };
            // Open uses the success brush. Schedule-related closures use warning, manual or
            // special-event closures use danger, and any other status code uses neutral.
            TxtStatus.Foreground = s.AbertoAgora ? BrushResource("StatusSuccessBrush")
                : s.Status switch
                {
                    "ClosedOutsideSchedule" or "ClosedWeekday" or "NoSchedule" => BrushResource("StatusWarningBrush"),
                    "ClosedManual" or "ClosedSpecialEvent" => BrushResource("StatusDangerBrush"),
                    _ => BrushResource("StatusNeutralBrush")
                };
            TxtBadgeStatus.Text = s.AbertoAgora ? "ABERTO" : "FECHADO";
            // Three fixed badge backgrounds: one for open, one for manual or special-event
            // closures, and one for everything else. MostrarErroStatus also uses the last one.
            BadgeStatusLink.Background = s.AbertoAgora
                ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(236, 253, 243))
                : s.Status is "ClosedManual" or "ClosedSpecialEvent"
                    ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(254, 236, 236))
                    : new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 247, 232));
            TxtBadgeStatus.Foreground = TxtStatus.Foreground;
            // The next opening time takes priority over the closing time. Only one of them is
            // appended to the reason, and neither when both are absent.
            TxtMotivo.Text = s.MotivoStatus + (s.ProximaAberturaLocal.HasValue
                ? $" Próxima abertura: {s.ProximaAberturaLocal:dd/MM 'às' HH\\:mm}"
                : s.FechaAs.HasValue ? $" Fecha às {s.FechaAs:hh\\:mm}" : "");
            TxtAgora.Text = $"Agora: {s.AgoraLocal:dd/MM/yyyy HH:mm} · {s.TimeZoneId}";
            // Quick suspension is blocked on a day that already has a special event, unless a
            // manual closure is active. Example: special event today and no manual closure gives
            // both buttons disabled plus the explanatory sentence below.
            BtnDesativar.IsEnabled = !s.TemEventoEspecialHoje || s.FechamentoManualAtivo;
            BtnReativar.IsEnabled = s.FechamentoManualAtivo;
            if (s.TemEventoEspecialHoje && !s.FechamentoManualAtivo)
            {
                TxtMotivo.Text += " A suspensão rápida não está disponível porque já existe uma programação especial para hoje.";
            }
        }

        /// <summary>
        /// Leaves the header in a neutral "unknown" state and disables both quick actions, so no
        /// suspend or reactivate is sent while the status is unknown.
        /// </summary>
        private void MostrarErroStatus()
        {
            TxtStatus.Text = "Não foi possível verificar";
            TxtStatus.Foreground = BrushResource("StatusNeutralBrush");
            TxtBadgeStatus.Text = "INDISPONÍVEL";
            TxtBadgeStatus.Foreground = BrushResource("StatusWarningBrush");
            BadgeStatusLink.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 247, 232));
            TxtMotivo.Text = "Status do atendimento indisponível.";
            BtnDesativar.IsEnabled = false;
            BtnReativar.IsEnabled = false;
        }

        /// <summary>
        /// Clearing _editores together with the cards keeps a later save from reading controls that
        /// are no longer shown.
        /// </summary>
        private void MostrarErroSemana()
        {
            SemanaEditor.Children.Clear();
            _editores.Clear();
            ErroSemana.Visibility = Visibility.Visible;
        }

        private void MostrarErroEspeciais()
        {
            EspecialEditor.Children.Clear();
            EspecialEditor.Children.Add(new TextBlock
            {
                Text = "Não foi possível carregar os eventos especiais.",
                Foreground = BrushResource("TextSecondaryBrush"),
                Margin = new Thickness(0, 0, 0, 8)
            });
        }

        /// <summary>
        /// Used when the API returns a schedule with no days; the save footer is not rendered in
        /// this case.
        /// </summary>
        private void MostrarSemanaVazia()
        {
            SemanaEditor.Children.Clear();
            _editores.Clear();
            SemanaEditor.Children.Add(new Border
            {
                Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(249, 250, 251)),
                BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(234, 236, 240)),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(18),
                Child = new TextBlock
                {
                    Text = "Nenhum dia de atendimento foi retornado pela API.",
                    Foreground = BrushResource("TextSecondaryBrush")
                }
            });
        }

        /// <summary>
        /// Rebuilds the weekly editor as one card per day, ordered by day number, followed by a
        /// footer with the save button. Cards and editor entries are collected in local lists and
        /// swapped into SemanaEditor and _editores only at the end, so both always describe the
        /// same set of controls.
        /// </summary>
        private void RenderSemana()
        {
            if (_semana == null) return;
            ErroSemana.Visibility = Visibility.Collapsed;
            if (_semana.Dias == null || _semana.Dias.Count == 0)
            {
                MostrarSemanaVazia();
                return;
            }
            var conteudo = new List<UIElement>();
            var editores = new List<(short Dia, CheckBox Ativo, StackPanel Horarios, TextBlock StatusTexto)>();
            foreach (var dia in _semana.Dias.OrderBy(x => x.DiaSemana))
            {
                var card = new Border { Style = StyleResource("SectionCardStyle"), Padding = new Thickness(16), Margin = new Thickness(0, 0, 0, 10) };
                var panel = new StackPanel();

                var topGrid = new Grid();
                topGrid.ColumnDefinitions.Add(new ColumnDefinition());
                topGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var lblDia = new TextBlock
                {
                    Text = dia.NomeDia.ToUpperInvariant(),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 13,
                    VerticalAlignment = VerticalAlignment.Center
                };

                var statusTexto = new TextBlock
                {
                    Text = dia.Abre ? "Ativo" : "Fechado",
                    FontSize = 11,
                    Foreground = dia.Abre ? BrushResource("StatusSuccessBrush") : BrushResource("TextSecondaryBrush"),
                    Margin = new Thickness(0, 0, 8, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };

                // Looked up from this control rather than the application, so a style defined in
                // the control's own resources is also found.
                var toggleStyle = TryFindResource("PremiumToggleSwitch") as Style;
                var chkAbre = new CheckBox { IsChecked = dia.Abre, VerticalAlignment = VerticalAlignment.Center };
                if (toggleStyle is not null) chkAbre.Style = toggleStyle;

                var statusPanel = new StackPanel { Orientation = Orientation.Horizontal };
                statusPanel.Children.Add(statusTexto);
                statusPanel.Children.Add(chkAbre);
                Grid.SetColumn(statusPanel, 1);
                topGrid.Children.Add(lblDia);
                topGrid.Children.Add(statusPanel);

                panel.Children.Add(topGrid);

                var horarios = new StackPanel { Margin = new Thickness(0, 12, 0, 0) };
                // The editor entry holds the same horarios panel that AdicionarLinha fills below,
                // which is where SalvarSemanaAsync later finds the rows.
                editores.Add((dia.DiaSemana, chkAbre, horarios, statusTexto));

                foreach (var horario in dia.Horarios)
                    AdicionarLinha(horarios, horario.HoraInicio, horario.HoraFim);

                var adicionar = new Button { Content = "+ Adicionar horário", Style = StyleResource("LinkButton"), HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 8, 0, 0) };

                // Hiding a closed day only collapses its rows and leaves them in the panel; the
                // save ignores them because a closed day's hours are cleared before its rows are
                // read.
                void AtualizarVisibilidade()
                {
                    bool ativo = chkAbre.IsChecked == true;
                    horarios.Visibility = ativo ? Visibility.Visible : Visibility.Collapsed;
                    adicionar.Visibility = ativo ? Visibility.Visible : Visibility.Collapsed;
                    statusTexto.Text = ativo ? "Ativo" : "Fechado";
                    statusTexto.Foreground = ativo ? BrushResource("StatusSuccessBrush") : BrushResource("TextSecondaryBrush");
                }

                // Each new row starts at 08:00 to 18:00.
                adicionar.Click += (_, _) => AdicionarLinha(horarios, new TimeSpan(8, 0, 0), new TimeSpan(18, 0, 0));
                chkAbre.Checked += (_, _) => AtualizarVisibilidade();
                chkAbre.Unchecked += (_, _) => AtualizarVisibilidade();

                panel.Children.Add(horarios);
                panel.Children.Add(adicionar);
                card.Child = panel;
                conteudo.Add(card);

                // Run once by hand, because setting IsChecked in the initializer happened before
                // the Checked and Unchecked handlers were attached.
                AtualizarVisibilidade();
            }

            var rodape = new Border
            {
                Background = System.Windows.Media.Brushes.White,
                BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(234, 236, 240)),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(14),
                Margin = new Thickness(0, 4, 0, 12)
            };
            var botoes = new Grid();
            botoes.ColumnDefinitions.Add(new ColumnDefinition());
            botoes.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var textos = new StackPanel();
            textos.Children.Add(new TextBlock { Text = "Horários semanais", FontWeight = FontWeights.SemiBold });
            textos.Children.Add(new TextBlock { Text = "Salve as alterações realizadas nos dias e horários.", FontSize = 10, Foreground = BrushResource("TextSecondaryBrush"), Margin = new Thickness(0, 3, 12, 0), TextWrapping = TextWrapping.Wrap });
            var btnSalvarSemana = new Button { Content = "Salvar horários", Style = StyleResource("PrimaryButton"), MinWidth = 145, Margin = new Thickness(12, 0, 0, 0) };
            // The footer button is created per render, so its handler is always attached to the
            // current editors.
            btnSalvarSemana.Click += async (_, _) => await SalvarSemanaAsync();
            Grid.SetColumn(btnSalvarSemana, 1);
            botoes.Children.Add(textos);
            botoes.Children.Add(btnSalvarSemana);
            rodape.Child = botoes;
            conteudo.Add(rodape);

            SemanaEditor.Children.Clear();
            _editores.Clear();
            _editores.AddRange(editores);
            foreach (var element in conteudo) SemanaEditor.Children.Add(element);
        }

        /// <summary>
        /// Appends one time row to host: a Grid with start box, "até", end box and a remove button,
        /// in that column order. Readers find rows as Grid children of host and take the first
        /// TextBox as start and the second as end, so that order must be kept.
        /// </summary>
        private static void AdicionarLinha(StackPanel host, TimeSpan? inicio, TimeSpan? fim)
        {
            var linha = new Grid { Margin = new Thickness(0, 5, 0, 0) };
            linha.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(105) });
            linha.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            linha.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(105) });
            linha.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Styles come from application resources because this method is static and has no
            // element to search from.
            var fieldStyle = System.Windows.Application.Current.TryFindResource("PremiumTextBox") as Style;
            var linkStyle = System.Windows.Application.Current.TryFindResource("LinkButton") as Style;

            var txtInicio = new TextBox
            {
                Text = FormatarHora(inicio),
                Style = fieldStyle,
                MaxLength = 5,
                
                HorizontalContentAlignment = HorizontalAlignment.Center
            };
            var lblAte = new TextBlock { Text = "até", Margin = new Thickness(10, 0, 10, 0), VerticalAlignment = VerticalAlignment.Center, Foreground = BrushResource("TextSecondaryBrush") };
            var txtFim = new TextBox
            {
                Text = FormatarHora(fim),
                Style = fieldStyle,
                MaxLength = 5,
                
                HorizontalContentAlignment = HorizontalAlignment.Center
            };

            // Adds the custom digit, key, paste and click handling that keeps each box in HH:mm
            // form.
            ConfigurarCampoHora(txtInicio);
            ConfigurarCampoHora(txtFim);

            var btnRemover = new Button { Content = "Excluir", Style = linkStyle, Margin = new Thickness(12, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            // The row removes itself directly from its host panel; nothing else tracks it.
            btnRemover.Click += (_, _) => host.Children.Remove(linha);

            Grid.SetColumn(txtInicio, 0);
            Grid.SetColumn(lblAte, 1);
            Grid.SetColumn(txtFim, 2);
            Grid.SetColumn(btnRemover, 3);
            linha.Children.Add(txtInicio);
            linha.Children.Add(lblAte);
            linha.Children.Add(txtFim);
            linha.Children.Add(btnRemover);
            host.Children.Add(linha);
        }

        /// <summary>
        /// Writes the editor back into _semana day by day, then sends the whole object. For
        /// example, an open day with rows 08:00–12:00 and 14:00–18:00 gets two hours with Ordem 0
        /// and 1, while a closed day is saved with no hours.
        /// </summary>
        private async Task SalvarSemanaAsync()
        {
            if (_semana == null) return;
            foreach (var editor in _editores)
            {
                // First throws if a day is missing, but editors are built from the same
                // _semana.Dias, so every editor day is present.
                var dia = _semana.Dias.First(x => x.DiaSemana == editor.Dia);
                dia.Abre = editor.Ativo.IsChecked == true;
                dia.Horarios.Clear();
                if (!dia.Abre) continue;

                foreach (var linha in editor.Horarios.Children.OfType<Grid>())
                {
                    var inputs = linha.Children.OfType<TextBox>().ToList();
                    // Any row that is not exactly two boxes or does not parse as HH:mm stops the
                    // whole save with a warning, and nothing is sent.
                    if (inputs.Count != 2 || !TentarObterHorario(inputs[0], inputs[1], out var inicio, out var fim))
                    {
                        System.Windows.MessageBox.Show("Informe os horários no formato HH:mm.", "Horário inválido", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                        
                    // Ordem is the count before the add, so rows are numbered from 0 in on-screen
                    // order.
                    dia.Horarios.Add(new AtendimentoHorarioViewModel
                    {
                        HoraInicio = inicio,
                        HoraFim = fim,
                        Ordem = dia.Horarios.Count
                    });
                }
            }

            var result = await _main.GetAtendimentoApi().SalvarSemanaAsync(_semana);
            System.Windows.MessageBox.Show(result.Success ? "Horários salvos com sucesso." : "Não foi possível salvar os horários.", "Atendimento", MessageBoxButton.OK, result.Success ? MessageBoxImage.Information : MessageBoxImage.Error);
            // Only a successful save reloads status, week and specials from the server.
            if (result.Success) await AtualizarAsync();
        }

        /// <summary>
        /// Lists special dates newest first, each with an open/closed chip, edit and delete
        /// actions, its hours and its reason. The section is cleared even when no data is held.
        /// </summary>
        private void RenderEspeciais()
        {
            EspecialEditor.Children.Clear();
            if (_especiais == null) return;

            foreach (var item in _especiais.Itens.OrderByDescending(x => x.DataEspecifica))
            {
                var border = new Border
                {
                    BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(234, 236, 240)),
                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(14),
                    Margin = new Thickness(0, 0, 0, 8)
                };
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Row 0 holds date, chip and actions; rows 1 and 2 span all three columns for
                // hours and reason.
                var data = new TextBlock { Text = item.DataEspecifica.ToString("dd/MM/yyyy"), FontWeight = FontWeights.SemiBold };
                var chip = new Border
                {
                    Background = item.Abre
                        ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(236, 253, 243))
                        : new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(254, 236, 236)),
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(10, 4, 10, 4),
                    Margin = new Thickness(12, 0, 14, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Child = new TextBlock
                    {
                        Text = item.Abre ? "ABERTO" : "FECHADO",
                        Foreground = item.Abre ? BrushResource("StatusSuccessBrush") : BrushResource("StatusDangerBrush"),
                        FontSize = 10,
                        FontWeight = FontWeights.SemiBold
                    }
                };

                var btnEditar = new Button
                {
                    Padding = new Thickness(10, 5, 10, 5),
                    Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(249, 250, 251)),
                    BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(234, 236, 240)),
                    BorderThickness = new Thickness(1),
                    Foreground = BrushResource("TextPrimaryBrush"),
                    Cursor = Cursors.Hand,
                    Margin = new Thickness(0, 0, 8, 0),
                    Content = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Children =
                        {
                            new TextBlock{Text="✎", Foreground=BrushResource("PrimaryBrush"), Margin=new Thickness(0,0,6,0)},
                            new TextBlock{Text="Editar"}
                        }
                    }
                };
                // The handler captures this item's Id, so each button edits or deletes its own
                // event.
                btnEditar.Click += async (_, _) => await AbrirEspecialAsync(item.Id);

                var btnExcluir = new Button
                {
                    Padding = new Thickness(10, 5, 10, 5),
                    Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(254, 242, 242)),
                    BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(254, 202, 202)),
                    BorderThickness = new Thickness(1),
                    Foreground = BrushResource("StatusDangerBrush"),
                    Cursor = Cursors.Hand,
                    Content = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Children =
                        {
                            new TextBlock{Text="×", FontSize=15, FontWeight=FontWeights.SemiBold, Margin=new Thickness(0,-2,6,0)},
                            new TextBlock{Text="Excluir"}
                        }
                    }
                };
                btnExcluir.Click += async (_, _) => await ExcluirEspecialAsync(item.Id);

                var actions = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center };
                actions.Children.Add(btnEditar);
                actions.Children.Add(btnExcluir);
                Grid.SetColumn(data, 0);
                Grid.SetColumn(chip, 1);
                Grid.SetRow(actions, 0);
                Grid.SetColumn(actions, 2);

                grid.Children.Add(data);
                grid.Children.Add(chip);
                grid.Children.Add(actions);

                // Open days list their slots joined by " | ", for example "08:00 às 12:00 | 14:00
                // às 18:00"; closed days show a fixed text.
                var horarios = new TextBlock { Text = item.Abre
                    ? string.Join(" | ", item.Horarios.Select(h => $"{h.HoraInicio:hh\\:mm} às {h.HoraFim:hh\\:mm}"))
                    : "Fechado neste dia", Foreground = BrushResource("TextSecondaryBrush"), Margin = new Thickness(0, 4, 0, 0), TextWrapping = TextWrapping.Wrap };
                Grid.SetRow(horarios, 1);
                Grid.SetColumnSpan(horarios, 3);
                grid.Children.Add(horarios);

                var motivo = new TextBlock { Text = item.Motivo ?? "", Foreground = BrushResource("TextSecondaryBrush"), FontSize = 11, Margin = new Thickness(0, 4, 0, 0), TextWrapping = TextWrapping.Wrap };
                Grid.SetRow(motivo, 2);
                Grid.SetColumnSpan(motivo, 3);
                grid.Children.Add(motivo);

                border.Child = grid;
                EspecialEditor.Children.Add(border);
            }
        }

        /// <summary>
        /// Passing null opens the dialog in create mode.
        /// </summary>
        private async void BtnNovoEspecial_Click(object sender, RoutedEventArgs e) => await AbrirEspecialAsync(null);

        /// <summary>
        /// Opens a modal dialog to create (id null) or edit a special date and saves it through the
        /// API. When editing, the event is fetched first. If that fetch returns no data, the form
        /// starts from defaults but saving still targets the given id. Default date order is the
        /// event's date, then the status DataLocal, then today.
        /// </summary>
        private async Task AbrirEspecialAsync(int? id)
        {
            var item = id.HasValue ? (await _main.GetAtendimentoApi().ObterEspecialAsync(id.Value)).Data : null;
            var data = item?.DataEspecifica ?? _status?.DataLocal ?? DateTime.Today;
            var janela = new Window
            {
                Title = id.HasValue ? "Editar evento especial" : "Novo evento especial",
                Width = 460,
                Height = 500,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Window.GetWindow(this),
                ResizeMode = ResizeMode.CanResize
            };
            var panel = new StackPanel { Margin = new Thickness(22) };
            panel.Children.Add(new TextBlock { Text = "Data", FontWeight = FontWeights.SemiBold });
            var dataPicker = new DatePicker { SelectedDate = data, Margin = new Thickness(0,4,0,10) };
            dataPicker.Padding = new Thickness(8,5,8,5);
            panel.Children.Add(dataPicker);

            // The two radio buttons share a parent panel, so WPF groups them and checking one
            // unchecks the other. With no event, Aberto starts checked.
            var aberto = new RadioButton { Content = "Aberto", IsChecked = item?.Abre ?? true };
            var fechado = new RadioButton { Content = "Fechado", IsChecked = item?.Abre == false, Margin = new Thickness(0,4,0,8) };
            panel.Children.Add(aberto);
            panel.Children.Add(fechado);
            panel.Children.Add(new TextBlock { Text = "Motivo", FontWeight = FontWeights.SemiBold });
            var motivo = new TextBox { Text = item?.Motivo ?? "", Style = StyleResource("PremiumTextBox") as Style, Margin = new Thickness(0,4,0,12) };
            panel.Children.Add(motivo);

            var horarios = new StackPanel();
            panel.Children.Add(horarios);
            // Rebuilds the rows from the fetched event each time the radio choice changes, so rows
            // typed before switching are replaced. An open choice with no rows gets one default
            // 08:00–18:00 row.
            void AtualizarHorariosVisiveis()
            {
                horarios.Children.Clear();
                horarios.Visibility = aberto.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
                if (item != null)
                {
                    foreach (var h in item.Horarios) AdicionarLinha(horarios, h.HoraInicio, h.HoraFim);
                }
                if (horarios.Children.Count == 0 && aberto.IsChecked == true)
                    AdicionarLinha(horarios, new TimeSpan(8,0,0), new TimeSpan(18,0,0));
            }
            aberto.Checked += (_, _) => AtualizarHorariosVisiveis();
            fechado.Checked += (_, _) => AtualizarHorariosVisiveis();
            AtualizarHorariosVisiveis();

            var btnAdicionarHorario = new Button { Content = "+ Adicionar horário", Style = StyleResource("LinkButton"), HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0,4,0,0) };
            btnAdicionarHorario.Click += (_, _) => AdicionarLinha(horarios, new TimeSpan(8,0,0), new TimeSpan(18,0,0));
            panel.Children.Add(btnAdicionarHorario);

            var botoes = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0,18,0,0) };
            var cancelar = new Button { Content = "Cancelar", Style = StyleResource("SecondaryButton") as Style, Margin = new Thickness(0,0,8,8) };
            cancelar.Click += (_, _) => janela.Close();
            var salvar = new Button { Content = "Salvar evento", Style = StyleResource("PrimaryButton") as Style, Margin = new Thickness(0,0,0,8) };
            salvar.Click += async (_, _) =>
            {
                // Without a date nothing happens and the dialog stays open.
                if (dataPicker.SelectedDate == null) return;
                var inputs = horarios.Children.OfType<Grid>().ToList();
                if (aberto.IsChecked == true && inputs.Count == 0)
                {
                    System.Windows.MessageBox.Show("Informe pelo menos um horário para o dia aberto.", "Horário obrigatório", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                var horariosViewModel = new List<AtendimentoHorarioViewModel>();
                foreach (var linha in inputs)
                {
                    var state = linha.Children.OfType<TextBox>().ToList();
                    if (state.Count != 2 || !TentarObterHorario(state[0], state[1], out var inicioHorario, out var fimHorario))
                    {
                        System.Windows.MessageBox.Show("Informe os horários no formato HH:mm. Exemplo: 08:00 ou 18:30.", "Horário inválido", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    horariosViewModel.Add(new AtendimentoHorarioViewModel
                    {
                        HoraInicio = inicioHorario,
                        HoraFim = fimHorario,
                        Ordem = horariosViewModel.Count
                    });
                }
                // A new event is sent with Id 0. A closed day is sent with an empty hour list
                // whatever rows were on screen.
                var vm = new CalendarioAtendimentoViewModel
                {
                    Id = id ?? 0,
                    DataEspecifica = dataPicker.SelectedDate.Value.Date,
                    Abre = aberto.IsChecked == true,
                    Motivo = motivo.Text,
                    Horarios = aberto.IsChecked == true ? horariosViewModel : new List<AtendimentoHorarioViewModel>()
                };
                var result = id.HasValue
                    ? await _main.GetAtendimentoApi().EditarEspecialAsync(id.Value, vm)
                    : await _main.GetAtendimentoApi().CriarEspecialAsync(vm);
                if (!result.Success) { System.Windows.MessageBox.Show("Não foi possível salvar o evento.", "Atendimento", MessageBoxButton.OK, MessageBoxImage.Error); return; }
                // The dialog closes only on success, then the whole screen reloads so the list and
                // status reflect the change.
                janela.Close();
                await AtualizarAsync();
            };
            botoes.Children.Add(cancelar);
            botoes.Children.Add(salvar);
            panel.Children.Add(botoes);
            janela.Content = panel;
            // ShowDialog blocks until the dialog closes, so the save handler's awaits run inside
            // its modal loop.
            janela.ShowDialog();
        }

        /// <summary>
        /// Asks first. The removal result is not checked, and the screen reloads either way.
        /// </summary>
        private async Task ExcluirEspecialAsync(int id)
        {
            if (System.Windows.MessageBox.Show("Excluir este evento especial?", "Confirmação", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes) return;
            await _main.GetAtendimentoApi().RemoverEspecialAsync(id);
            await AtualizarAsync();
        }

        private async void BtnAtualizar_Click(object sender, RoutedEventArgs e) => await AtualizarAsync();

        /// <summary>
        /// Confirms, requests a manual closure for the rest of the day and shows the API's own
        /// error text when one is returned. The screen reloads whatever the outcome so the buttons
        /// match the new status.
        /// </summary>
        private async void BtnDesativar_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("O link ficará fechado pelo restante do dia. Deseja continuar?", "Desativar pedidos online?", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            var result = await _main.GetAtendimentoApi().DesativarAgoraAsync();
            System.Windows.MessageBox.Show(result.Success ? "Os pedidos online foram desativados para hoje." : result.Error ?? "Não foi possível alterar o Link",
                result.Success ? "Link desativado" : "Não foi possível alterar o Link",
                MessageBoxButton.OK,
                result.Success ? MessageBoxImage.Information : MessageBoxImage.Warning);
            await AtualizarAsync();
        }

        /// <summary>
        /// Removes a manual closure with no confirmation, then reloads like BtnDesativar_Click.
        /// </summary>
        private async void BtnReativar_Click(object sender, RoutedEventArgs e)
        {
            var result = await _main.GetAtendimentoApi().ReativarAgoraAsync();
            System.Windows.MessageBox.Show(result.Success ? "A suspensão manual foi removida. O link voltou a obedecer aos dias e horários configurados." : result.Error ?? "Não foi possível alterar o Link",
                result.Success ? "Link reativado" : "Não foi possível alterar o Link",
                MessageBoxButton.OK,
                result.Success ? MessageBoxImage.Information : MessageBoxImage.Warning);
            await AtualizarAsync();
        }
        /// <summary>
        /// All four handlers are static and keep their per-box progress in the box's Tag via
        /// ObterEstadoHora.
        /// </summary>
        private static void ConfigurarCampoHora(TextBox textBox)
        {
            textBox.PreviewTextInput += CampoHora_PreviewTextInput;
            textBox.PreviewKeyDown += CampoHora_PreviewKeyDown;
            DataObject.AddPastingHandler(textBox, CampoHora_Pasting);
            textBox.PreviewMouseDown += CampoHora_PreviewMouseDown;
        }
        /// <summary>
        /// Creates the typing state lazily on first use and stores it in Tag, so each box has
        /// exactly one state object for its lifetime.
        /// </summary>
        private static HoraEdicaoState ObterEstadoHora(TextBox textBox)
        {
            if (textBox.Tag is HoraEdicaoState state)
                return state;

            state = new HoraEdicaoState();
            textBox.Tag = state;

            return state;
        }

        /// <summary>
        /// Ending a typing session makes the next digit start a fresh one, which picks its block
        /// from the caret position again.
        /// </summary>
        private static void ReiniciarEdicao(HoraEdicaoState state)
        {
            state.Digitando = false;
            state.QuantidadeDigitada = 0;
            state.BufferHora = "";
            state.BufferMinuto = "";
        }

        /// <summary>
        /// Any click, such as one that moves the caret, ends the current typing session.
        /// </summary>
        private static void CampoHora_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
                ReiniciarEdicao(ObterEstadoHora(textBox));
        }
        /// <summary>
        /// Non-digit input is swallowed. Digits are fed one by one to InserirDigitoHora, and the
        /// event is always marked handled, so the TextBox never inserts the typed text itself.
        /// </summary>
        private static void CampoHora_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is not TextBox textBox)
                return;

            if (string.IsNullOrEmpty(e.Text) || e.Text.Any(c => !char.IsDigit(c)))
            {
                e.Handled = true;
                return;
            }

            foreach (var digito in e.Text)
            {
                InserirDigitoHora(textBox, digito);
            }

            e.Handled = true;
        }
        /// <summary>
        /// Starts a session if none is active and then routes the digit. A caret after position 2
        /// (past the colon) starts the session in minutes; otherwise it starts in hours. Current
        /// text is normalised first, so the Substring calls always see five characters.
        /// </summary>
        private static void InserirDigitoHora(TextBox textBox, char digito)
        {
            var state = ObterEstadoHora(textBox);

            var texto = NormalizarHorarioVisual(textBox.Text);
            var horaAtual = texto.Substring(0, 2);
            var minutoAtual = texto.Substring(3, 2);

            if (!state.Digitando)
            {
                state.Digitando = true;
                state.QuantidadeDigitada = 0;
                state.BufferHora = "";
                state.BufferMinuto = "";
                state.BlocoInicial = textBox.CaretIndex > 2 ? 1 : 0;
            }

            if (state.BlocoInicial == 0)
            {
                InserirComecandoPelaHora(textBox, state, digito, horaAtual, minutoAtual);
                return;
            }

            InserirComecandoPelosMinutos(textBox, state, digito, horaAtual, minutoAtual);
        }
        /// <summary>
        /// Fills the hour first, then the minutes. Example on "08:30": typing 1 shows "01:30", then
        /// 4 shows "14:30" with the caret at 3. Then 4 gives "14:40", keeping the old second minute
        /// digit, and 5 gives "14:45". Typing 3 then 0 beeps on the 0 because 30 is not a valid
        /// hour, and the buffer stays "3".
        /// </summary>
        private static void InserirComecandoPelaHora(
            TextBox textBox,
            HoraEdicaoState state,
            char digito,
            string horaAtual,
            string minutoAtual)
        {
            // A single hour digit is shown with a leading zero, so 3 displays as 03 until a second
            // digit arrives.
            if (state.BufferHora.Length < 2)
            {
                state.BufferHora += digito;

                var horaDigitada =
                    state.BufferHora.Length == 1
                        ? "0" + state.BufferHora
                        : state.BufferHora;

                if (!HoraValida(horaDigitada))
                {
                    System.Media.SystemSounds.Beep.Play();
                    state.BufferHora =
                        state.BufferHora[..^1];
                    return;
                }
                AplicarHorario(
                    textBox,
                    horaDigitada,
                    minutoAtual);

                state.QuantidadeDigitada++;

                textBox.CaretIndex =
                    state.BufferHora.Length == 1
                        ? 1
                        : 3;

                return;
            }

            state.BufferMinuto += digito;

            // Past two minute digits, only the last two are kept, so the minutes keep rolling as
            // typing continues.
            if (state.BufferMinuto.Length > 2)
            {
                state.BufferMinuto =
                    state.BufferMinuto[^2..];
            }

            // The first minute digit replaces the tens and keeps the current units; for example 7
            // on minutes "30" gives 70, which fails validation and beeps.
            var minutoDigitado =
                state.BufferMinuto.Length == 1
                    ? $"{state.BufferMinuto}{minutoAtual[1]}"
                    : state.BufferMinuto;

            if (!MinutoValido(minutoDigitado))
            {
                System.Media.SystemSounds.Beep.Play();
                state.BufferMinuto =
                    state.BufferMinuto[..^1];
                return;
            }

            AplicarHorario(
                textBox,
                state.BufferHora,
                minutoDigitado);

            state.QuantidadeDigitada++;

            textBox.CaretIndex =
                state.BufferMinuto.Length == 1
                    ? 4
                    : 5;
        }
        /// <summary>
        /// Edits only the minutes and keeps the shown hour. Example on "10:00" with the caret after
        /// the colon: 5 gives "10:05", 3 gives "10:53", then 7 keeps the last two digits "37" and
        /// gives "10:37".
        /// </summary>
        private static void InserirComecandoPelosMinutos(
            TextBox textBox,
            HoraEdicaoState state,
            char digito,
            string horaAtual,
            string minutoAtual)
        {
            state.BufferMinuto += digito;

            if (state.BufferMinuto.Length > 2)
            {
                state.BufferMinuto =
                    state.BufferMinuto[^2..];
            }

            var minutoDigitado =
                state.BufferMinuto.Length == 1
                    ? "0" + state.BufferMinuto
                    : state.BufferMinuto;

            if (!MinutoValido(minutoDigitado))
            {
                System.Media.SystemSounds.Beep.Play();
                state.BufferMinuto =
                    state.BufferMinuto[..^1];
                return;
            }

            AplicarHorario(
                textBox,
                horaAtual,
                minutoDigitado);

            state.QuantidadeDigitada++;

            textBox.CaretIndex =
                state.BufferMinuto.Length == 1
                    ? 4
                    : 5;
        }
        /// <summary>
        /// Accepts 0 to 23; leading zeros parse, so "08" is valid.
        /// </summary>
        private static bool HoraValida(
            string hora)
        {
            return int.TryParse(hora, out var valor)
                && valor >= 0
                && valor <= 23;
        }
        /// <summary>
        /// Accepts 0 to 59.
        /// </summary>
        private static bool MinutoValido(
            string minuto)
        {
            return int.TryParse(minuto, out var valor)
                && valor >= 0
                && valor <= 59;
        }
        private static void AplicarHorario(
            TextBox textBox,
            string hora,
            string minuto)
        {
            textBox.Text = hora + ":" + minuto;
        }

        /// <summary>
        /// Any text that is not an exact HH:mm time becomes "00:00", so callers can always slice
        /// hour and minutes at fixed positions.
        /// </summary>
        private static string NormalizarHorarioVisual(string? valor)
        {
            return TimeSpan.TryParseExact(
                valor,
                @"hh\:mm",
                CultureInfo.InvariantCulture,
                out var horario)
                ? horario.ToString(@"hh\:mm")
                : "00:00";
        }

        /// <summary>
        /// Four digits become "HH:mm", for example "0930" to "09:30"; any other length gives
        /// "00:00".
        /// </summary>
        private static string FormatarDigitosHora(string digitos)
        {
            return digitos.Length == 4
                ? digitos[..2] + ":" + digitos[2..]
                : "00:00";
        }

        /// <summary>
        /// Navigation keys end the typing session and are passed through. Back and Delete also end
        /// it; with a selection they clear the box, otherwise they replace the text and move the
        /// caret to the end. Other keys are left alone.
        /// </summary>
        private static void CampoHora_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is not TextBox textBox)
                return;

            var state = ObterEstadoHora(textBox);

            if (e.Key is Key.Tab or Key.End or Key.Home or Key.Left or Key.Right)
            {
                ReiniciarEdicao(state);
                return;
            }

            if (e.Key != Key.Back && e.Key != Key.Delete)
                return;

            ReiniciarEdicao(state);

            if (textBox.SelectionLength > 0)
            {
                textBox.Clear();
                e.Handled = true;
                return;
            }

            var digitos =
                new string((textBox.Text ?? "")
                    .Where(char.IsDigit)
                    .ToArray());

            if (digitos.Length == 0)
                return;

            digitos = digitos[..^1];

            textBox.Text =
                digitos.Length == 4
                    ? FormatarDigitosHora(digitos)
                    : "00:00";

            textBox.CaretIndex = textBox.Text.Length;

            e.Handled = true;
        }

        /// <summary>
        /// Accepts only "HHmm" or "HH:mm" text with a valid hour and minute, for example "1830" or
        /// "18:30" becoming "18:30"; anything else, such as "25:00", is refused. The command is
        /// cancelled in every case, so the box never receives the raw pasted text.
        /// </summary>
        private static void CampoHora_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (sender is not TextBox textBox ||
                !e.DataObject.GetDataPresent(DataFormats.Text))
            {
                e.CancelCommand();
                return;
            }

            // GetData can return null, which becomes an empty string and then fails the format
            // check.
            var texto =
                e.DataObject.GetData(
                    DataFormats.Text)?.ToString() ?? "";

            var formatoValido =
                (texto.Length == 4 &&
                 texto.All(char.IsDigit)) ||
                (texto.Length == 5 &&
                 texto[2] == ':' &&
                 texto[..2].All(char.IsDigit) &&
                 texto[3..].All(char.IsDigit));

            var digitos =
                new string(texto.Where(char.IsDigit).ToArray());

            if (!formatoValido ||
                digitos.Length != 4 ||
                !HoraValida(digitos[..2]) ||
                !MinutoValido(digitos[2..]))
            {
                e.CancelCommand();
                return;
            }

            var state = ObterEstadoHora(textBox);

            ReiniciarEdicao(state);

            textBox.Text = FormatarDigitosHora(digitos);
            textBox.CaretIndex = textBox.Text.Length;

            e.CancelCommand();
        }

        /// <summary>
        /// Parses both boxes as exact HH:mm after trimming. Both outputs are assigned up front
        /// because the &amp;&amp; skips the second parse when the first fails, leaving fim
        /// otherwise unassigned.
        /// </summary>
        private static bool TentarObterHorario(TextBox inicioBox, TextBox fimBox, out TimeSpan inicio, out TimeSpan fim)
        {
            inicio = default;
            fim = default;
            return TimeSpan.TryParseExact(inicioBox.Text?.Trim(), @"hh\:mm", CultureInfo.InvariantCulture, out inicio)
                && TimeSpan.TryParseExact(fimBox.Text?.Trim(), @"hh\:mm", CultureInfo.InvariantCulture, out fim);
        }
        /// <summary>
        /// A missing time shows as 08:00.
        /// </summary>
        private static string FormatarHora(TimeSpan? value) => value?.ToString(@"hh\:mm") ?? "08:00";
        /// <summary>
        /// Per-box typing progress. BlocoInicial is 0 when the session started in the hour block
        /// and 1 when it started in minutes. The buffers hold the digits typed in the current
        /// session, and Digitando says whether a session is active.
        /// </summary>
        private sealed class HoraEdicaoState
        {
            public bool Digitando { get; set; }

            public int BlocoInicial { get; set; }

            public int QuantidadeDigitada { get; set; }

            public string BufferHora { get; set; } = "";

            public string BufferMinuto { get; set; } = "";
        }
    }
}
