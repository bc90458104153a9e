/*
 * Shows one order in a read-only window filled entirely in the constructor from a
 * PedidoGerenciadorDetalheDTO. It sets the header, a status badge colored by status code, the
 * customer, service, payment and source cards, an item list built in code, and totals formatted as
 * currency in the current culture. Once loaded, icons are added to four cards by rewriting the
 * content of the Border around each card. Mouse wheel events are intercepted for the whole window
 * and scroll the nearest ScrollViewer under the pointer at a reduced rate.
 */
using ZaldeLia.Core.DTOs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZaldeLia.Gerenciador.Views;

public partial class PedidoDetalheWindow : Window
{
    private readonly MainWindow? _main;

    public PedidoDetalheWindow(PedidoGerenciadorDetalheDTO p, MainWindow? main = null)
    {
        _main = main;
        InitializeComponent();

        // Registered on the window, so every wheel event inside it passes through this handler
        // before child controls see it.
        AddHandler(PreviewMouseWheelEvent, new MouseWheelEventHandler(DetalheScroll_PreviewMouseWheel));
        // Deferred to Loaded so the visual tree that AdicionarIconeCard walks upward is in place.
        Loaded += (_, _) =>
        {
            AdicionarIconeCard(TxtCliente, "IconClienteGeometry", "#F2F0FF", "#6958D8");
            AdicionarIconeCard(TxtAtendimento, "IconRetiradaGeometry", "#EFF6FF", "#3478D4");
            AdicionarIconeCard(TxtPagamento, "IconPagamentoGeometry", "#F5F3FF", "#7357D8");
            AdicionarIconeCard(TxtOrigem, "IconOnlineGeometry", "#EEF5FF", "#4965B4");
        };

        // Status 2 maps to danger, 3 to success, and any other code, such as 0 or 5, to warning.
        // The badge background below uses the same mapping.
        var statusBrush = (Brush)FindResource(p.Status == 2 ? "StatusDangerBrush" : p.Status == 3 ? "StatusSuccessBrush" : "StatusWarningBrush");

        TxtTitulo.Text = $"PEDIDO #{p.Numero}";
        TxtResumo.Text = $"{p.DataPedidoLocal:dd/MM/yyyy HH:mm} • {p.Origem}";
        TxtStatus.Text = p.StatusDescricao.ToUpperInvariant();
        TxtStatus.Foreground = statusBrush;
        BadgeStatus.Background = new SolidColorBrush(
            p.Status == 2 ? Color.FromRgb(254, 243, 242)
            : p.Status == 3 ? Color.FromRgb(236, 253, 243)
            : Color.FromRgb(255, 247, 232));

        TxtCliente.Text = p.NomeCliente;
        TxtTelefone.Text = string.IsNullOrWhiteSpace(p.TelefoneCliente) ? "Telefone não informado" : p.TelefoneCliente;
        TxtAtendimento.Text = FormatarTipo(p.TipoAtendimento);
        TxtEndereco.Text = string.IsNullOrWhiteSpace(p.EnderecoCompleto) ? "Sem endereço informado" : p.EnderecoCompleto;
        TxtPagamento.Text = p.FormaPagamento;
        TxtTroco.Text = p.QuerTroco
            ? $"Troco para {p.ValorTroco.ToString("C2", System.Globalization.CultureInfo.CurrentCulture)}"
            : "Sem troco";
        TxtOrigem.Text = p.Origem;

        foreach (var item in p.Itens)
            ItensPanel.Children.Add(CriarItemPedido(item));

        if (p.Itens.Count == 0)
            ItensPanel.Children.Add(new TextBlock { Text = "Nenhum item informado.", Foreground = (Brush)FindResource("TextSecondaryBrush") });

        TxtSubtotal.Text = p.Subtotal.ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
        TxtTaxaEntrega.Text = p.TaxaEntrega.ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
        TxtTaxaPagamento.Text = p.TaxaFormaPagamento.ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
        // The discount is always shown with a leading minus, for example 5 becomes "-R$ 5,00"
        // under a pt-BR culture.
        TxtDesconto.Text = $"-{p.Desconto.ToString("C2", System.Globalization.CultureInfo.CurrentCulture)}";
        TxtTotalPedido.Text = p.Total.ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
        TxtObservacoes.Text = string.IsNullOrWhiteSpace(p.Observacoes) ? "Nenhuma observação informada" : p.Observacoes;
    }

    private Border CriarItemPedido(PedidoGerenciadorItemDTO item)
    {
        var box = new StackPanel();
        var head = new Grid();
        head.ColumnDefinitions.Add(new ColumnDefinition());
        head.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        // Example: Quantidade 2, Nome "X" and Tamanho "G" give "2x  X • G". An empty Tamanho drops
        // the separator.
        head.Children.Add(new TextBlock
        {
            Text = $"{item.Quantidade}x  {item.Nome}{(string.IsNullOrWhiteSpace(item.Tamanho) ? "" : " • " + item.Tamanho)}",
            FontWeight = FontWeights.SemiBold,
            FontSize = 13
        });
        var valor = new TextBlock
        {
            Text = item.ValorTotal.ToString("C2", System.Globalization.CultureInfo.CurrentCulture),
            FontWeight = FontWeights.SemiBold
        };
        // The price sits in the Auto column, so it stays right-aligned while the name takes the
        // remaining width.
        Grid.SetColumn(valor, 1);
        head.Children.Add(valor);
        box.Children.Add(head);

        // Flavors, then extras prefixed with "+ ", then an italic note, all indented 18 pixels
        // under the item heading.
        foreach (var sabor in item.Sabores)
            box.Children.Add(new TextBlock
            {
                Text = sabor,
                Margin = new Thickness(18, 5, 0, 0),
                Foreground = (Brush)FindResource("TextSecondaryBrush")
            });

        foreach (var extra in item.Extras)
            box.Children.Add(new TextBlock
            {
                Text = $"+ {extra}",
                Margin = new Thickness(18, 3, 0, 0),
                Foreground = (Brush)FindResource("TextSecondaryBrush")
            });

        if (!string.IsNullOrWhiteSpace(item.Observacoes))
            box.Children.Add(new TextBlock
            {
                Text = $"Obs.: {item.Observacoes}",
                Margin = new Thickness(18, 5, 0, 0),
                FontStyle = FontStyles.Italic,
                Foreground = (Brush)FindResource("TextSecondaryBrush")
            });

        // Only a bottom border, which draws a separator line between stacked items.
        return new Border
        {
            BorderBrush = (Brush)FindResource("BorderBrush"),
            BorderThickness = new Thickness(0, 0, 0, 1),
            Padding = new Thickness(0, 10, 0, 10),
            Child = box
        };
    }

    /// <summary>
    /// Matching ignores case, so "ENTREGA" becomes "Entrega". Unknown codes come back unchanged,
    /// and null stays null.
    /// </summary>
    private static string? FormatarTipo(string? tipo) => tipo?.ToLowerInvariant() switch
    {
        "consumo_local" => "Consumo local",
        "entrega" => "Entrega",
        "retirada" => "Retirada",
        _ => tipo
    };

    /// <summary>
    /// Walks up from the text to its first Border ancestor and acts only if that Border's child is
    /// a StackPanel. That panel is replaced by a two-column grid holding the panel and a 40x40
    /// icon. A second call finds a Grid there and does nothing.
    /// </summary>
    private void AdicionarIconeCard(FrameworkElement alvo, string geometria, string fundo, string cor)
    {
        DependencyObject? parent = alvo;
        while (parent != null && parent is not Border)
            parent = VisualTreeHelper.GetParent(parent);

        if (parent is not Border host || host.Child is not StackPanel titulo) return;

        // The panel must be detached first, because an element can have only one parent and adding
        // it to the grid while the Border still holds it would throw.
        host.Child = null;
        var grid = new Grid();
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var icone = new Border
        {
            Width = 40,
            Height = 40,
            CornerRadius = new CornerRadius(10),
            Background = (Brush)new BrushConverter().ConvertFromString(fundo)!,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top,
            Child = new Viewbox
            {
                Width = 20,
                Height = 20,
                Child = new Path
                {
                    Data = (Geometry)FindResource(geometria),
                    Stroke = (Brush)new BrushConverter().ConvertFromString(cor)!,
                    StrokeThickness = 1.7,
                    StrokeStartLineCap = PenLineCap.Round,
                    StrokeEndLineCap = PenLineCap.Round,
                    StrokeLineJoin = PenLineJoin.Round
                }
            }
        };

        grid.Children.Add(titulo);
        grid.Children.Add(icone);
        Grid.SetColumn(icone, 1);
        host.Child = grid;
    }

    private void Fechar_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void DetalheScroll_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        DependencyObject? atual = e.OriginalSource as DependencyObject;
        // VisualTreeHelper.GetParent accepts only Visual or Visual3D, so the walk stops at a
        // non-visual source such as text content, and the event is left alone.
        while (atual != null && atual is not ScrollViewer)
            atual = atual is System.Windows.Media.Visual || atual is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(atual)
                : null;

        if (atual is not ScrollViewer scroll)
            return;

        // A notch with Delta 120 moves 54 pixels. A positive Delta (wheel up) lowers the offset,
        // and Handled stops the ScrollViewer's own scrolling.
        scroll.ScrollToVerticalOffset(scroll.VerticalOffset - (e.Delta * 0.45));
        e.Handled = true;
    }
}
