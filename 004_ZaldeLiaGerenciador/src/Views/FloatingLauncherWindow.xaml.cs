/*
 * Small window that is both a button and a drag handle for the main window. A press and release
 * that moves the pointer no more than 4 pixels on either axis toggles the main window, and a
 * larger move drags this window. Mouse down records the starting points and captures the mouse,
 * moves reposition from those points, and release stores the final position through MainWindow.
 */
using System.Windows;
using System.Windows.Input;

namespace ZaldeLia.Gerenciador.Views;

public partial class FloatingLauncherWindow : Window
{
    private readonly MainWindow _main;
    private Point _inicio;
    private Point _mouseInicialTela;
    private double _leftInicial;
    private double _topInicial;
    private bool _arrastou;

    public FloatingLauncherWindow(MainWindow main)
    {
        InitializeComponent();
        _main = main;
    }

    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        _inicio = e.GetPosition(this);
        // Screen coordinates are used because the window moves under the cursor, so positions
        // relative to the window would drift while dragging.
        _mouseInicialTela = PointToScreen(_inicio);
        _leftInicial = Left;
        _topInicial = Top;
        _arrastou = false;
        CaptureMouse();
    }

    private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        ReleaseMouseCapture();

        if (!_arrastou)
            _main.AlternarJanelaPrincipal();

        // Runs after a plain click too, not only after a drag.
        _main.SalvarPosicaoLauncher(Left, Top);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (e.LeftButton != MouseButtonState.Pressed || !IsMouseCaptured) return;

        var atualTela = PointToScreen(e.GetPosition(this));
        var dx = atualTela.X - _mouseInicialTela.X;
        var dy = atualTela.Y - _mouseInicialTela.Y;

        // A move of dx=3, dy=-2 still counts as a click. Once set, the flag stays true until the
        // next mouse down.
        if (Math.Abs(dx) > 4 || Math.Abs(dy) > 4)
            _arrastou = true;

        if (_arrastou)
        {
            Left = _leftInicial + dx;
            Top = _topInicial + dy;
            // MainWindow may correct Left/Top after every move, keeping the launcher within its
            // limits.
            _main.LimitarPosicaoLauncher(this);
        }
    }
}
