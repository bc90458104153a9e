/*
 * Control panel for the `ZaldeLia.Automation` Windows service. `AtualizarStatusServico` reads the
 * service state through `ServiceController`, stores whether it is installed and running, and sets
 * the buttons. It then fills the health, connectivity and MMC section and the main card from state
 * that `MainWindow` resolves. Install and uninstall run `sc.exe` with elevation, while start, stop
 * and restart go through `MainWindow`. Every action ends by calling `AtualizarStatusServico`
 * again. The `_atualizandoMmc` flag is raised around code-driven checkbox changes so the change
 * handler does not prompt for them.
 */
using ZaldeLia.Gerenciador.Models;
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZaldeLia.Gerenciador.Views;


public partial class TelaServico : UserControl
{
    private readonly MainWindow _main;
    /// <summary>
    /// The same name is used for `ServiceController` and in the `sc.exe` create and delete
    /// arguments.
    /// </summary>
    private const string ServiceName = "ZaldeLia.Automation";
    /// <summary>
    /// True while code sets `ChkIntegracaoMmc.IsChecked`, so `ChkIntegracaoMmc_Changed` returns at
    /// once instead of asking the user and restarting the service.
    /// </summary>
    private bool _atualizandoMmc;
    private bool _servicoInstalado;
    /// <summary>
    /// Cached from the last status read; `BtnToggleService_Click` uses it to choose between
    /// stopping and starting.
    /// </summary>
    private bool _servicoRodando;

    public TelaServico(MainWindow main)
    {
        InitializeComponent();

        _main = main ?? throw new ArgumentNullException(nameof(main));

        // The status is read once when the control is built and after each action; nothing here
        // re-reads it on Loaded.
        AtualizarStatusServico();
    }

    /// <summary>
    /// Reading the state of a service name that does not exist throws `InvalidOperationException`,
    /// and the catch shows any such exception as "not installed" with only the install button
    /// visible.
    /// </summary>
    private void AtualizarStatusServico()
    {
        try
        {
            using var service = new ServiceController(ServiceName);
            service.Refresh();

            _servicoInstalado = true;
            _servicoRodando = service.Status == ServiceControllerStatus.Running;

            txtServiceStatus.Text = TraduzirStatusServico(service.Status);

            btnInstallService.Visibility = Visibility.Collapsed;
            btnToggleService.Visibility = Visibility.Visible;
            btnUninstallService.Visibility = Visibility.Visible;

            if (_servicoRodando)
            {
                btnToggleService.Content = "Desativar serviço";
                btnToggleService.Style = (Style)FindResource("DangerButton");
            }
            else
            {
                btnToggleService.Content = "Ativar serviço";
                btnToggleService.Style = (Style)FindResource("SuccessButton");
            }

            // Stopped is red and Running is green; every other state, such as a pending or paused
            // one, is orange.
            ServiceStatusIndicator.Fill = service.Status == ServiceControllerStatus.Stopped
                ? Brushes.Red
                : service.Status == ServiceControllerStatus.Running
                    ? Brushes.Green
                    : Brushes.Orange;
        }
        catch (InvalidOperationException)
        {
            _servicoInstalado = false;
            _servicoRodando = false;

            txtServiceStatus.Text = "● Não instalado";
            ServiceStatusIndicator.Fill = Brushes.Gray;

            btnInstallService.Visibility = Visibility.Visible;
            btnToggleService.Visibility = Visibility.Collapsed;
            btnUninstallService.Visibility = Visibility.Collapsed;
        }

        // This runs after either branch, so the health section is refreshed even when the service
        // is missing.
        AtualizarHealthVisual();
    }

    private void AtualizarHealthVisual()
    {
        var resolved = _main.ObterEstadoResolvidoAutomation();
        // Health data is used only while the resolved state says the service is running. Otherwise
        // it is null, so the timestamps show "--" and MMC shows as not used.
        var health = resolved.Service.Rodando ? resolved.Health : null;
        var connectivity = _main.ObterDiagnosticoConectividade();

        TxtHealthServico.Text = !resolved.Service.Instalado
            ? "● Serviço não instalado"
            : !resolved.Service.Rodando
                ? "● Serviço parado"
                : resolved.Titulo switch
                {
                    "Online" => "● Saudável",
                    "Inicializando..." => "● Inicializando",
                    _ => $"● {resolved.Titulo}"
                };

        // `InternetDisponivel` and `ApiDisponivel` are tri-state: true, false, or null (unknown),
        // which shows "--".
        TxtInternetServico.Text = connectivity.InternetDisponivel == true ? "● Disponível"
            : connectivity.InternetDisponivel == false ? "● Indisponível"
                : "● --";

        TxtApiServico.Text = connectivity.ApiDisponivel == true ? "● Conectada"
            : connectivity.ApiDisponivel == false ? "● Indisponível"
                : "● --";

        // Timestamps are held in UTC and converted to local time for display; a null value shows
        // "--".
        TxtUltimaComunicacao.Text = connectivity.UltimaApiOkUtc?.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss") ?? "--";

        TxtUltimaConsultaPedidos.Text = health?.UltimaConsultaPedidosSucessoUtc?.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss") ?? "--";
        TxtUltimoCiclo.Text = health?.UltimoCicloCompletoUtc?.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss") ?? "--";
        TxtTimezoneServico.Text = connectivity.TimeZoneId ?? "--";

        _atualizandoMmc = true;
        // Set under the flag so that syncing the checkbox with the service's reported setting does
        // not fire the confirm-and-restart handler.
        ChkIntegracaoMmc.IsChecked = health?.IntegracaoMmcAtiva == true;
        _atualizandoMmc = false;

        // A null `health` reaches the default arm, as does any status other than "Healthy" or
        // "Pending".
        TxtStatusMmc.Text = health?.StatusMmc switch
        {
            "Healthy" => "● Saudável",
            "Pending" => $"⚠ {health.QuantidadePendenteMmc} pendente(s)",
            _ => "● Não utilizada"
        };

        // "Healthy" shows the last import time when there is one and a no-waiting message when
        // there is not. "Pending" shows the oldest order, or "#--" when its number is null, and
        // its age rounded by `N0` to whole minutes.
        TxtDetalheMmc.Text = health?.StatusMmc switch
        {
            "Healthy" when health.UltimaImportacaoMmcUtc is not null => $"Última importação: {health.UltimaImportacaoMmcUtc.Value.ToLocalTime():HH:mm}",
            "Healthy" => "Nenhum pedido aguardando importação.",
            "Pending" => $"Mais antigo: #{health.PedidoMmcMaisAntigo ?? "--"} • {health.TempoPedidoMmcMaisAntigoMinutos:N0} min. Verifique o integrador MMC.",
            _ => "Não utilizado nesta instalação."
        };

        AtualizarCardPrincipal(resolved);
    }

    /// <summary>
    /// Checks run in order: not installed, then not running, then "Healthy" shown as active.
    /// Anything else is shown as recovering, with `resolved.Detalhe` as the text. These checks use
    /// `resolved.Service`, not the fields set from `ServiceController`.
    /// </summary>
    private void AtualizarCardPrincipal(AutomationResolvedState resolved)
    {
        string badge;
        string descricao;
        Brush fundo;
        Brush foreground;

        if (!resolved.Service.Instalado)
        {
            badge = "NÃO INSTALADO";
            descricao = "O serviço ZaldeLia.Automation ainda não está instalado nesta máquina.";
            fundo = new SolidColorBrush(Color.FromRgb(242, 244, 247));
            foreground = new SolidColorBrush(Color.FromRgb(71, 84, 103));
        }
        else if (!resolved.Service.Rodando)
        {
            badge = "INATIVO";
            descricao = "O recebimento automático de pedidos está desativado nesta máquina.";
            fundo = new SolidColorBrush(Color.FromRgb(254, 243, 242));
            foreground = new SolidColorBrush(Color.FromRgb(180, 35, 24));
        }
        else if (resolved.Status == "Healthy")
        {
            badge = "ATIVO";
            descricao = "O ZaldeLia.Automation está em execução e apto a receber pedidos online.";
            fundo = new SolidColorBrush(Color.FromRgb(236, 253, 243));
            foreground = new SolidColorBrush(Color.FromRgb(22, 128, 60));
        }
        else
        {
            badge = "RECUPERANDO";
            descricao = resolved.Detalhe;
            fundo = new SolidColorBrush(Color.FromRgb(255, 250, 235));
            foreground = new SolidColorBrush(Color.FromRgb(181, 71, 8));
        }

        TxtBadgeServico.Text = badge;
        TxtBadgeServico.Foreground = foreground;
        BadgeServico.Background = fundo;
        TxtServicoDescricao.Text = descricao;
    }

    private async void ChkIntegracaoMmc_Changed(object sender, RoutedEventArgs e)
    {
        // A null `IsChecked` (indeterminate) is ignored by the pattern, as is any change made
        // while the flag is raised.
        if (_atualizandoMmc || ChkIntegracaoMmc.IsChecked is not bool ativar)
            return;

        var resposta = MessageBox.Show(
            ativar
                ? "Deseja ativar a integração com MMC?\n\nO ZaldeLia passará a acompanhar os pedidos enviados para C:\\ZaldeLia\\pedidos e verificará se o MMC realizou a importação."
                : "Deseja desativar o monitoramento da integração MMC?\n\nOs pedidos continuarão sendo recebidos normalmente, mas o ZaldeLia não alertará sobre importações pendentes no MMC.",
            "Integração MMC",
            MessageBoxButton.YesNo,
            MessageBoxImage.Question);

        if (resposta != MessageBoxResult.Yes)
        {
            // If the user answers No, the box is put back to its previous value under the flag, so
            // putting it back does not prompt again.
            _atualizandoMmc = true;
            ChkIntegracaoMmc.IsChecked = !ativar;
            _atualizandoMmc = false;
            return;
        }

        // The restart happens only after the setting is saved; if saving fails, the method returns
        // without a restart or a status refresh.
        if (!_main.SalvarIntegracaoMmc(ativar))
        {
            MessageBox.Show(
                "Não foi possível salvar a configuração da integração MMC.",
                "Erro",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            return;
        }

        // Here true means the service was healthy after the restart. The setting stays saved
        // either way, and only the message differs.
        var saudavel = await _main.ReiniciarAutomationManualAsync();

        MessageBox.Show(
            saudavel
                ? "Configuração alterada com sucesso.\nO serviço foi reiniciado e ficou saudável."
                : "A configuração foi salva, mas o Automation não ficou saudável após o reinício.",
            "Integração MMC",
            MessageBoxButton.OK,
            saudavel ? MessageBoxImage.Information : MessageBoxImage.Warning);

        // The refresh reads health again, which also sets the checkbox from `IntegracaoMmcAtiva`
        // under the flag.
        AtualizarStatusServico();
    }


    private async void BtnReiniciarServico_Click(object sender, RoutedEventArgs e)
    {
        // All service buttons are disabled so no other action starts during the restart. The
        // `finally` block enables them again and refreshes the status even if the restart throws.
        // The restart's result is not used here.
        BtnReiniciarServico.IsEnabled = false;
        btnToggleService.IsEnabled = false;
        btnInstallService.IsEnabled = false;
        btnUninstallService.IsEnabled = false;
        BtnReiniciarServico.Content = "Reiniciando...";

        try
        {
            await _main.ReiniciarAutomationManualAsync();
        }
        finally
        {
            BtnReiniciarServico.Content = "Reiniciar serviço";
            BtnReiniciarServico.IsEnabled = true;
            btnToggleService.IsEnabled = true;
            btnInstallService.IsEnabled = true;
            btnUninstallService.IsEnabled = true;
            AtualizarStatusServico();
        }
    }

    private void BtnInstallService_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // The executable is expected in a `ZaldeLia.Servico` subfolder of the application's
            // base directory.
            var exePath = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "ZaldeLia.Servico",
                "ZaldeLia.Automation.exe");

            if (!File.Exists(exePath))
            {
                MessageBox.Show(
                    "ZaldeLia.Automation.exe não encontrado.",
                    "Erro",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            // `sc.exe` needs the space after `binPath=` and `start=`. The path is wrapped in
            // escaped quotes so a path with spaces stays one argument, and `start= auto` makes the
            // service start at boot. The `runas` verb with shell execute asks for elevation
            // through UAC.
            var psi = new ProcessStartInfo("sc.exe",
                $"create {ServiceName} binPath= \"\\\"{exePath}\\\"\" start= auto")
            {
                UseShellExecute = true,
                Verb = "runas"
            };

            // If the UAC prompt is declined, `Process.Start` throws and the catch below reports
            // it. If it returns null, no exit code is checked.
            var p = Process.Start(psi);
            p?.WaitForExit();
            if (p?.ExitCode is int codigo && codigo != 0)
                throw new InvalidOperationException($"sc.exe retornou o código {codigo}.");

            using var service = new ServiceController(ServiceName);
            service.Start();
            // `WaitForStatus` throws a timeout exception if the service is not running within 10
            // seconds, and that lands in the same catch.
            service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));

            MessageBox.Show(
                "Serviço instalado e iniciado com sucesso.",
                "Sucesso",
                MessageBoxButton.OK,
                MessageBoxImage.Information);

            AtualizarStatusServico();
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Erro ao instalar serviço: " + ex.Message,
                "Erro",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }

    private async void BtnToggleService_Click(object sender, RoutedEventArgs e)
    {
        btnToggleService.IsEnabled = false;

        try
        {
            // The direction comes from the state cached at the last refresh, not from a fresh
            // read.
            if (_servicoRodando)
                await _main.PararAutomationManualAsync();
            else
                await _main.IniciarAutomationManualAsync();
        }
        finally
        {
            btnToggleService.IsEnabled = true;
            AtualizarStatusServico();
        }
    }

    private void BtnUninstallService_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            using var service = new ServiceController(ServiceName);

            // A running service is stopped, waiting up to 10 seconds, before deletion. If no
            // service of this name exists, reading `Status` throws and the catch shows the error.
            if (service.Status == ServiceControllerStatus.Running)
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
            }

            // `sc.exe delete` is launched with elevation through UAC, as in install.
            var psi = new ProcessStartInfo("sc.exe", $"delete {ServiceName}")
            {
                UseShellExecute = true,
                Verb = "runas"
            };

            var p = Process.Start(psi);
            p?.WaitForExit();

            MessageBox.Show(
                "Serviço desinstalado com sucesso.",
                "Sucesso",
                MessageBoxButton.OK,
                MessageBoxImage.Information);

            AtualizarStatusServico();
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Erro ao desinstalar serviço: " + ex.Message,
                "Erro",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }

    private static string TraduzirStatusServico(ServiceControllerStatus status)
    {
        // States without their own text, such as `ContinuePending` or `PausePending`, show the
        // enum name after the dot.
        return status switch
        {
            ServiceControllerStatus.Running => "● Em execução",
            ServiceControllerStatus.Stopped => "● Parado",
            ServiceControllerStatus.StartPending => "● Iniciando",
            ServiceControllerStatus.StopPending => "● Parando",
            ServiceControllerStatus.Paused => "● Pausado",
            _ => $"● {status}"
        };
    }

    private void BtnVoltar_Click(object sender, RoutedEventArgs e) =>
        _main.AbrirInicio();
}
