/*
 * Manages the ZaldeLia.Automation Windows service from the UI: it reads the service's state
 * through ServiceController, installs and removes it by running sc.exe elevated, and starts, stops
 * or restarts it. AtualizarStatusServico is the shared refresh path. It sets the _servicoInstalado
 * and _servicoRodando flags, then calls AtualizarHealthVisual, which ends in
 * AtualizarCardPrincipal reading those flags. Actions call this refresh on success, and the
 * restart button calls it even on failure. Health text comes from a view object supplied by the
 * main window, and any of its fields may be missing. The MMC checkbox asks for confirmation, saves
 * the setting through the main window and then restarts the service.
 */
using ZaldeLia.Gerenciador.Models;
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZaldeLia.Gerenciador.Views
{
    public partial class TelaServico : UserControl
    {
        private readonly MainWindow _main;
        private const string ServiceName = "ZaldeLia.Automation";
        /// <summary>
        /// True while code sets ChkIntegracaoMmc.IsChecked, so ChkIntegracaoMmc_Changed returns at
        /// once for those changes instead of treating them as user choices.
        /// </summary>
        private bool _atualizandoMmc;
        /// <summary>
        /// These two flags are written only by AtualizarStatusServico and read by
        /// AtualizarCardPrincipal; they are as fresh as the last refresh.
        /// </summary>
        private bool _servicoInstalado;
        private bool _servicoRodando;

        public TelaServico(MainWindow main)
        {
            InitializeComponent();
            _main = main ?? throw new ArgumentNullException(nameof(main));

            // Runs during construction, so the panels are filled before the control is shown, and
            // the main window must already answer ObterHealthAutomation here.
            AtualizarStatusServico();
        }

        private void AtualizarStatusServico()
        {
            try
            {
                // Creating a ServiceController does not check the name; querying a service that
                // does not exist throws InvalidOperationException, which the catch below treats as
                // not installed.
                using var sc = new ServiceController(ServiceName);
                sc.Refresh();

                _servicoInstalado = true;
                _servicoRodando = sc.Status == ServiceControllerStatus.Running;

                txtServiceStatus.Text = TraduzirStatusServico(sc.Status);

                // Install is offered only when the service is absent; toggle and uninstall only
                // when it is present.
                btnInstallService.Visibility = Visibility.Collapsed;
                btnToggleService.Visibility = Visibility.Visible;
                btnUninstallService.Visibility = Visibility.Visible;

                // The label and style describe the action the button will take: a running service
                // gets "Desativar serviço" with DangerButton.
                btnToggleService.Content = _servicoRodando
                    ? "Desativar serviço"
                    : "Ativar serviço";

                btnToggleService.Style = (Style)FindResource(
                    _servicoRodando ? "DangerButton" : "SuccessButton");

                // Running is green, Stopped is red, and every pending or paused state is orange.
                ServiceStatusIndicator.Fill = sc.Status switch
                {
                    ServiceControllerStatus.Running => Brushes.Green,
                    ServiceControllerStatus.Stopped => Brushes.Red,
                    _ => Brushes.Orange
                };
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

            // Called after both branches, so the health panel and main card refresh whether or not
            // the service exists.
            AtualizarHealthVisual();
        }

        private void AtualizarHealthVisual()
        {
            AutomationHealthView health = _main.ObterHealthAutomation();

            // A null health object or any status not listed here reads "Sem resposta".
            TxtHealthServico.Text = health?.Status switch
            {
                "Healthy" => "● Saudável",
                "Recovering" => "● Recuperando",
                "InternetUnavailable" => "● Sem internet",
                "ApiUnavailable" => "● API indisponível",
                "AuthenticationError" => "● Falha de autenticação",
                "TimeZoneUnavailable" => "● Timezone indisponível",
                "DatabaseUnavailable" => "● Banco indisponível",
                "OperationalStalled" => "● Sem processamento",
                "Critical" => "● Falha crítica",
                _ => "● Sem resposta"
            };

            // Comparing with true makes both false and a missing value read as unavailable.
            TxtInternetServico.Text = health?.InternetDisponivel == true
                ? "● Disponível"
                : "● Indisponível";

            TxtApiServico.Text = health?.ApiDisponivel == true
                ? "● Conectada"
                : "● Indisponível";

            // UTC timestamps are shown in local time; a missing health object or timestamp shows
            // "--".
            TxtUltimaComunicacao.Text =
                health?.UltimaApiOkUtc?.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss") ?? "--";

            TxtUltimaConsultaPedidos.Text =
                health?.UltimaConsultaPedidosSucessoUtc
                    ?.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss") ?? "--";

            TxtUltimoCiclo.Text =
                health?.UltimoCicloCompletoUtc
                    ?.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss") ?? "--";

            TxtTimezoneServico.Text =
                string.IsNullOrWhiteSpace(health?.TimeZoneId)
                    ? "--"
                    : health.TimeZoneId;

            // The guard keeps this update from being taken as a user change, which would prompt,
            // save and restart the service.
            _atualizandoMmc = true;
            ChkIntegracaoMmc.IsChecked = health?.IntegracaoMmcAtiva ?? false;
            _atualizandoMmc = false;

            // Example: "Pending" with 3 waiting reads "⚠ 3 pendente(s)"; null health or any other
            // status reads "Não utilizada".
            TxtStatusMmc.Text = health?.StatusMmc switch
            {
                "Healthy" => "● Saudável",
                "Pending" => $"⚠ {health.QuantidadePendenteMmc} pendente(s)",
                _ => "● Não utilizada"
            };

            // Arm order matters: the first "Healthy" arm matches only when a last import time
            // exists, otherwise the second gives the nothing-waiting text. For "Pending", a
            // missing oldest order prints as "#--" and the age is formatted N0, without decimals.
            TxtDetalheMmc.Text = health?.StatusMmc switch
            {
                "Healthy" when health.UltimaImportacaoMmcUtc.HasValue =>
                    $"Última importação: {health.UltimaImportacaoMmcUtc.Value.ToLocalTime():HH:mm}",

                "Healthy" =>
                "Nenhum pedido aguardando importação.",

                "Pending" =>
                    $"Mais antigo: #{health.PedidoMmcMaisAntigo ?? "--"} • " +
                    $"{health.TempoPedidoMmcMaisAntigoMinutos:N0} min. " +
                    $"Verifique o integrador MMC.",

                _ =>
                    "Não utilizado nesta instalação."
            };

            AtualizarCardPrincipal(health);
        }

        private void AtualizarCardPrincipal(AutomationHealthView health)
        {
            string status;
            string descricao;
            Brush background;
            Brush foreground;

            // Checks run in order: installation outranks running state, and running state outranks
            // health. A running service with null health or any status other than "Healthy",
            // including "Critical", is shown as RECUPERANDO.
            if (!_servicoInstalado)
            {
                status = "NÃO INSTALADO";
                descricao =
                    "O serviço ZaldeLia.Automation ainda não está instalado nesta máquina.";

                background = new SolidColorBrush(Color.FromRgb(242, 244, 247));
                foreground = new SolidColorBrush(Color.FromRgb(71, 84, 103));
            }
            else if (!_servicoRodando)
            {
                status = "INATIVO";
                descricao =
                    "O recebimento automático de pedidos está desativado nesta máquina.";

                background = new SolidColorBrush(Color.FromRgb(254, 243, 242));
                foreground = new SolidColorBrush(Color.FromRgb(180, 35, 24));
            }
            else if (health?.Status == "Healthy")
            {
                status = "ATIVO";
                descricao =
                    "O ZaldeLia.Automation está em execução e apto a receber pedidos online.";

                background = new SolidColorBrush(Color.FromRgb(236, 253, 243));
                foreground = new SolidColorBrush(Color.FromRgb(22, 128, 60));
            }
            else
            {
                status = "RECUPERANDO";
                descricao =
                    "O Automation está tentando restabelecer a comunicação automaticamente.";

                background = new SolidColorBrush(Color.FromRgb(255, 250, 235));
                foreground = new SolidColorBrush(Color.FromRgb(181, 71, 8));
            }

            TxtBadgeServico.Text = status;
            TxtBadgeServico.Foreground = foreground;
            BadgeServico.Background = background;
            TxtServicoDescricao.Text = descricao;
        }

        private void ChkIntegracaoMmc_Changed(object sender, RoutedEventArgs e)
        {
            // Returns for code-driven changes and for a null (indeterminate) checkbox value; ativa
            // is the state the user just selected.
            if (_atualizandoMmc || ChkIntegracaoMmc.IsChecked is not bool ativa)
                return;

            var confirmacao = MessageBox.Show(
                ativa
                    ? "Deseja ativar a integração com MMC?\n\nO ZaldeLia passará a acompanhar os pedidos enviados para C:\\ZaldeLia\\pedidos e verificará se o MMC realizou a importação."
                    : "Deseja desativar o monitoramento da integração MMC?\n\nOs pedidos continuarão sendo recebidos normalmente, mas o ZaldeLia não alertará sobre importações pendentes no MMC.",
                "Integração MMC",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            // On any answer other than Yes the box is set back under the guard, so the revert does
            // not prompt again.
            if (confirmacao != MessageBoxResult.Yes)
            {
                _atualizandoMmc = true;
                ChkIntegracaoMmc.IsChecked = !ativa;
                _atualizandoMmc = false;
                return;
            }

            // The setting is saved before the restart so the service comes back with the new
            // value; if saving fails, nothing is restarted.
            if (!_main.SalvarIntegracaoMmc(ativa))
            {
                MessageBox.Show(
                    "Não foi possível salvar a configuração da integração MMC.",
                    "Erro",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            // Unlike the restart button, this call runs on the UI thread, so the window waits
            // until it returns.
            _main.ReiniciarServicoAutomation();

            MessageBox.Show(
                "Configuração alterada com sucesso.\nO serviço será reiniciado para aplicar a nova integração.",
                "Integração MMC",
                MessageBoxButton.OK,
                MessageBoxImage.Information);

            // The refresh reloads the health view, which also sets the checkbox from the service's
            // reported IntegracaoMmcAtiva.
            AtualizarStatusServico();
        }

        private async void BtnReiniciarServico_Click(object sender, RoutedEventArgs e)
        {
            // All service buttons are disabled during the restart, so no install, toggle or
            // uninstall can start while the service is changing state.
            BtnReiniciarServico.IsEnabled = false;
            btnToggleService.IsEnabled = false;
            btnInstallService.IsEnabled = false;
            btnUninstallService.IsEnabled = false;
            BtnReiniciarServico.Content = "Reiniciando...";

            try
            {
                // Task.Run keeps the blocking restart off the UI thread, so the window stays
                // responsive and shows "Reiniciando..." meanwhile.
                await Task.Run(() => _main.ReiniciarServicoAutomation());
            }
            finally
            {
                // The finally block restores the buttons and refreshes the status even when the
                // restart throws.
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
                // The executable is expected in a ZaldeLia.Servico folder under the application's
                // base directory.
                var servicoPath = Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory,
                    "ZaldeLia.Servico");

                var exePath = Path.Combine(servicoPath, "ZaldeLia.Automation.exe");

                if (!File.Exists(exePath))
                {
                    MessageBox.Show(
                        "ZaldeLia.Automation.exe não encontrado.",
                        "Erro",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }

                // sc.exe requires a space after "binPath=" and "start="; the escaped inner quotes
                // keep a path with spaces as one value, and "start= auto" starts the service with
                // Windows. Shell execute with the runas verb requests elevation; declining the
                // prompt makes Process.Start throw into the catch.
                var psi = new ProcessStartInfo("sc.exe",
                    $"create {ServiceName} binPath= \"\\\"{exePath}\\\"\" start= auto")
                {
                    UseShellExecute = true,
                    Verb = "runas"
                };

                // Waits for sc.exe so the service exists before it is opened; a failing exit code
                // is reported by the catch below.
                var p = Process.Start(psi);
                p?.WaitForExit();
                if (p?.ExitCode is int codigo && codigo != 0)
                    throw new InvalidOperationException($"sc.exe retornou o código {codigo}.");

                using var sc = new ServiceController(ServiceName);
                // The new service gets 10 seconds to reach Running; a timeout throws into the
                // catch, and by then the service already exists.
                sc.Start();
                sc.WaitForStatus(
                    ServiceControllerStatus.Running,
                    TimeSpan.FromSeconds(10));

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

        private void BtnToggleService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using var sc = new ServiceController(ServiceName);

                // Status is read once: Running leads to a stop, and any other state, pending ones
                // included, leads to a start attempt. Each waits up to 10 seconds, and a timeout
                // or refusal goes to the catch.
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    sc.Stop();
                    sc.WaitForStatus(
                        ServiceControllerStatus.Stopped,
                        TimeSpan.FromSeconds(10));
                }
                else
                {
                    sc.Start();
                    sc.WaitForStatus(
                        ServiceControllerStatus.Running,
                        TimeSpan.FromSeconds(10));
                }

                AtualizarStatusServico();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Erro ao alternar serviço: " + ex.Message,
                    "Erro",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void BtnUninstallService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var sc = new ServiceController(ServiceName))
                {
                    // A running service is stopped and given up to 10 seconds before the delete is
                    // issued.
                    if (sc.Status == ServiceControllerStatus.Running)
                    {
                        sc.Stop();
                        sc.WaitForStatus(
                            ServiceControllerStatus.Stopped,
                            TimeSpan.FromSeconds(10));
                    }

                    var psi = new ProcessStartInfo(
                        "sc.exe",
                        $"delete {ServiceName}")
                    {
                        UseShellExecute = true,
                        Verb = "runas"
                    };

                    // Waits for the elevated sc.exe to finish before reporting success and
                    // refreshing.
                    Process.Start(psi)?.WaitForExit();

                    MessageBox.Show(
                        "Serviço desinstalado com sucesso.",
                        "Sucesso",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);

                    AtualizarStatusServico();
                }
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

        /// <summary>
        /// States not listed, such as ContinuePending or PausePending, fall through to the enum
        /// name, for example "● PausePending".
        /// </summary>
        private static string TraduzirStatusServico(
            ServiceControllerStatus status)
        {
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

        /// <summary>
        /// Returns to the main window's start screen; nothing on this screen needs saving first.
        /// </summary>
        private void BtnVoltar_Click(object sender, RoutedEventArgs e)
        {
            _main.AbrirInicio();
        }
    }
}
