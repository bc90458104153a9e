/*
 * Hosts the tray-resident manager window, which watches a Windows service through the JSON files
 * that service writes, logs in to an HTTP API and switches between the app's screens. The
 * constructor checks the install folder, reads the API URL and certificate flag from the service
 * config and then from the local appsettings.json (a later valid value wins), and reads the AES
 * key from a machine environment variable. The Loaded handler creates the floating launcher, makes
 * sure the logon scheduled task exists, starts a 30-second heartbeat timer and tries a silent
 * login. It then starts a 15-second loop that refreshes the pending-print count and the health
 * status on the UI thread. That loop caches the status in _ultimoStatusHealth, which the
 * resolved-state and restart methods read back. API calls go through a lazily built ApiHttp client
 * and are retried once after a 401, following a silent relogin taken under a lock.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Core.DTOs.API.Response;
using ZaldeLia.Core.Util;
using ZaldeLia.Gerenciador.Models;
using ZaldeLia.Core.Utils;
using ZaldeLia.Gerenciador.Views;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZaldeLia.Gerenciador
{
    public partial class MainWindow : Window
    {
        // =========================
        // CONFIG API
        // =========================
        private const string ServiceName = "ZaldeLia.Automation";
        /// <summary>
        /// Read from the machine-level environment variable in the constructor. While it is null or
        /// empty, silent login, connection-string decryption and both credential writers do nothing
        /// or return null.
        /// </summary>
        private string _aesKey;
        /// <summary>
        /// Cache for the decrypted connection string. It is set only after a successful decrypt and
        /// never cleared, so failed attempts are retried on the next call.
        /// </summary>
        private string _connString;
        /// <summary>
        /// Company id taken from the login response. When it is above zero, GetApi sends it as a
        /// header and CarregarEmpresaShellAsync loads that company's name.
        /// </summary>
        private int _idEmpresa;
        /// <summary>
        /// Parsed local appsettings.json. It is null when the file is missing or holds invalid
        /// JSON, and an empty file becomes an empty object. Silent login and the connection string
        /// read from it, and SaveAutoLoginCredentials rebuilds it from disk when it is null.
        /// </summary>
        private JsonObject _appSettingsRoot;
        /// <summary>
        /// Pending-print count from the previous tick. A balloon is shown only when the new count
        /// is greater than this one.
        /// </summary>
        private int _ultimaContagemPendentes = 0;
        /// <summary>
        /// Status for which a change balloon was last considered. Because it starts empty, the
        /// first status seen always passes the change check, and a first Healthy has no previous
        /// value, so it shows no "restored" balloon.
        /// </summary>
        private string _ultimoHealthStatusNotificado = "";
        private string _nomeEmpresa = "";
        private string _cnpjEmpresa = "";
        private string _appSettingsPath = "";
        /// <summary>
        /// Status worked out by AtualizarHealthAutomation. It reads "Recovering" until the first
        /// tick of the 15-second loop has run.
        /// </summary>
        private string _ultimoStatusHealth = "Recovering";
        /// <summary>
        /// The only launcher instance. FecharLauncher sets it back to null, so CriarLauncher builds
        /// a new window the next time it runs.
        /// </summary>
        private FloatingLauncherWindow _launcher;
        /// <summary>
        /// While false, Window_Closing cancels every close and hides the window instead. Only the
        /// tray "Fechar" item sets it to true.
        /// </summary>
        private bool _permitirEncerrar = false;
        private const string UiStatePath = @"C:\ZALDELIA\state\gerenciador_ui_state.json";
        private const string HeartbeatPath = @"C:\ZALDELIA\state\gerenciador_health.json";
        /// <summary>
        /// -1 means no baseline yet. The first AtualizarNotificacaoMmc call stores the current
        /// count without showing a balloon.
        /// </summary>
        private int _ultimaQuantidadeMmcNotificada = -1;
        /// <summary>
        /// New-order cards kept in the notifications panel until the user marks them read. Each
        /// card also adds one to the unread counter.
        /// </summary>
        private readonly List<AutomationEventView> _novosPedidosNaoLidos = new();
        /// <summary>
        /// Loaded from the service config in the constructor. While false, CriarLauncher closes the
        /// launcher instead of showing it.
        /// </summary>
        private bool _launcherFlutuanteAtivo = true;
        private readonly System.Windows.Threading.DispatcherTimer _gerenciadorHeartbeatTimer = new();
        /// <summary>
        /// Used only when neither settings file supplies a URL that passes ApplyApiUrlIfValid.
        /// </summary>
        private string _apiBaseUrl = "https://localhost:7165";
        /// <summary>
        /// Built on first use by GetApi. ConfigureApi and ResetarClienteApi dispose it and set it
        /// to null, so the next GetApi builds a new client from the current URL, certificate flag,
        /// token and company id.
        /// </summary>
        private ApiHttp _apiHttp;
        /// <summary>
        /// Kept in a field so that a rebuilt client gets the same bearer token.
        /// </summary>
        private string _jwtToken;
        /// <summary>
        /// ApplyApiUrlIfValid can only turn this on, which it does for loopback URLs. An explicit
        /// IgnoreCert setting read later, or ConfigureApi, can still set it to false.
        /// </summary>
        private bool _ignoreCert = false;
        /// <summary>
        /// Decides whether showing the window navigates to the login screen. It is also written
        /// into the heartbeat file.
        /// </summary>
        private bool _usuarioLogado = false;
        /// <summary>
        /// Single-permit lock, so concurrent 401 responses run their silent relogins one after
        /// another and never in parallel.
        /// </summary>
        private readonly SemaphoreSlim _reloginLock = new(1, 1);
        /// <summary>
        /// Consecutive failed attempts in the resilient auto-login loop. It picks the backoff
        /// delay, triggers a client reset on every third failure and goes back to 0 only on
        /// success.
        /// </summary>
        private int _tentativasAutoLogin = 0;
        /// <summary>
        /// Cancelling the previous source before making a new one leaves only the newest recovery
        /// loop running.
        /// </summary>
        private CancellationTokenSource _autoLoginRecoveryCts;
        /// <summary>
        /// Any exception during setup is logged, shown in a message box and ends the process with
        /// exit code 1. The settings loads must run before the footer lines because
        /// ObterAmbienteSistema reads _apiBaseUrl.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();

                // "--hidden" is the argument that the logon task created in
                // GarantirTarefasGerenciador passes. With it the window starts hidden, minimised
                // and off the taskbar.
                if (Environment.GetCommandLineArgs().Any(x => string.Equals(x, "--hidden", StringComparison.OrdinalIgnoreCase)))
                {
                    ShowInTaskbar = false;
                    WindowState = WindowState.Minimized;
                    Visibility = Visibility.Hidden;
                }

                var baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
                var allowedGerenciadorInstallDirs = new[] { @"C:\ZALDELIA", @"C:\ZaldeLia" };

                // The executable must run directly from one of these folders, because the log,
                // state and service config paths below are fixed under C:\ZALDELIA. The comparison
                // ignores case and the trailing backslash is trimmed first.
                if (!allowedGerenciadorInstallDirs.Any(p =>
                        baseDir.Equals(p, StringComparison.OrdinalIgnoreCase)))
                {
                    MessageBox.Show(
                        "O ZaldeLia.Gerenciador deve estar em: " + string.Join(" ou ", allowedGerenciadorInstallDirs),
                        "Localização inválida",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);

                    // Environment.Exit ends the process here, so none of the settings code below
                    // runs for a wrong install folder.
                    Environment.Exit(1);
                }

                // This keeps the trailing separator, unlike baseDir above. Path.Combine gives the
                // same result either way.
                var baseEffectiveDir = AppDomain.CurrentDomain.BaseDirectory;

                _appSettingsPath = Path.Combine(baseEffectiveDir, "appsettings.json");
                this.RegistrarLogErro("BaseDirectory: " + baseEffectiveDir);
                this.RegistrarLogErro("AppSettings Gerenciador: " + _appSettingsPath);

                // The service config is read first and the local file second, so a valid URL or
                // IgnoreCert in appsettings.json replaces the one taken from the service.
                LoadApiConfigFromServiceSettingsIfExists();
                LoadLocalAppSettingsIfExists();
                // Reads a separate key from the service config at its fixed path; any failure
                // falls back to showing the launcher.
                _launcherFlutuanteAtivo = ObterLauncherFlutuanteAtivoConfigurado();
                TxtVersao.Text = $"Versão {ObterVersaoSistema()}";
                TxtAmbienteFooter.Text = $"Ambiente: {ObterAmbienteSistema()}";
                // Machine scope reads the variable set for the whole computer, not the current
                // user's. A missing value leaves the field null.
                _aesKey = Environment.GetEnvironmentVariable("CHAVE_AES_ZALDELIA", EnvironmentVariableTarget.Machine);

                this.RegistrarLogErro($"API BaseUrl final: {_apiBaseUrl} | IgnoreCert: {_ignoreCert}");
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Erro no MainWindow(): " + ex);
                MessageBox.Show("Erro ao iniciar o Gerenciador. Verifique o log em C:\\ZALDELIA\\Log.",
                    "Erro", MessageBoxButton.OK, MessageBoxImage.Error);

                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Order matters: the launcher is created before the window may be hidden, so a hidden
        /// start still leaves the launcher on screen. The heartbeat is written once right away and
        /// then every 30 seconds.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // This flag comes from App and is separate from the "--hidden" check in the
            // constructor; only this one steers the login path below.
            var iniciarOculto = (System.Windows.Application.Current as App)?.IniciarOculto == true;
            CriarLauncher();
            if (iniciarOculto)
                OcultarJanelaPrincipal();
            // Runs schtasks synchronously on the UI thread, blocking for up to 5 s for the query
            // and 10 s for the create.
            ValidarTarefasGerenciador();
            _gerenciadorHeartbeatTimer.Interval = TimeSpan.FromSeconds(30);
            _gerenciadorHeartbeatTimer.Tick += (_, _) => GravarHeartbeat();
            _gerenciadorHeartbeatTimer.Start();
            GravarHeartbeat();
            bool autoLoginOk;
            try
            {
                // TentarAutoLoginAsync throws only when the login worked but loading the
                // post-login screen failed, and that case is already logged.
                autoLoginOk = await TentarAutoLoginAsync();
            }
            catch
            {
                // erro pós-login já registrado em TentarAutoLoginAsync
                autoLoginOk = false;
            }

            if (autoLoginOk)
            {
                _usuarioLogado = true;
            }

            // Background loop with no exit condition, running for as long as the process lives,
            // whether or not anyone is logged in. Both calls touch TrayIcon and window controls,
            // so each tick goes through the Dispatcher.
            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                while (true)
                {
                    await Dispatcher.InvokeAsync(() =>
                    {
                        AtualizarContagemPendentesImpressao();
                        AtualizarHealthAutomation();
                    });

                    await System.Threading.Tasks.Task.Delay(15000);
                }
            });

            // After a hidden start with a failed login, login is retried in the background with
            // backoff and the window stays hidden. After a visible start, the login screen is
            // shown instead.
            if (!autoLoginOk && iniciarOculto)
            {
                _ = ExecutarAutoLoginResilienteAsync();
            }
            else if (!autoLoginOk)
            {
                NavegarParaTela(new ZaldeLia.Gerenciador.Views.TelaLogin(this));
                MostrarJanelaPrincipal();
            }
        }

        public void NavegarPara(System.Windows.Controls.UserControl tela)
        {
            NavegarParaTela(tela);
        }

        /// <summary>
        /// The login screen goes into its own LoginContent host with the shell grid collapsed. Any
        /// other screen clears that host, shows the shell and becomes MainContent.
        /// </summary>
        public void NavegarParaTela(System.Windows.Controls.UserControl tela)
        {
            if (tela is Views.TelaLogin)
            {
                ShellGrid.Visibility = System.Windows.Visibility.Collapsed;
                LoginContent.Content = tela;
            }
            else
            {
                LoginContent.Content = null;
                ShellGrid.Visibility = System.Windows.Visibility.Visible;
                MainContent.Content = tela;
            }
        }
        /// <summary>
        /// The window's close button only hides it to the tray. The application really closes only
        /// after MenuItemFechar_Click has set _permitirEncerrar.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_permitirEncerrar)
                return;

            e.Cancel = true;
            OcultarJanelaPrincipal();
        }

        /// <summary>
        /// Minimising hides the window completely, taking it off the taskbar as well. Any other
        /// state change makes sure the launcher exists.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
                OcultarJanelaPrincipal();
            else
                CriarLauncher();
        }

        private void TrayIcon_OnTrayLeftMouseDown(object sender, RoutedEventArgs e)
        {
            AlternarJanelaPrincipal();
        }

        private void MenuItemAbrir_Click(object sender, RoutedEventArgs e)
        {
            MostrarJanelaPrincipal();
        }

        /// <summary>
        /// The flag is set before Shutdown so Window_Closing returns without cancelling. The
        /// heartbeat timer is stopped first so no heartbeat is written during shutdown.
        /// </summary>
        private void MenuItemFechar_Click(object sender, RoutedEventArgs e)
        {
            _permitirEncerrar = true;
            _gerenciadorHeartbeatTimer.Stop();
            try { _launcher?.Close(); } catch { }
            TrayIcon.Dispose();
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// When no one is logged in, a new login screen is placed each time the window is shown.
        /// Errors are logged and not rethrown, so callers from the launcher or tray never see them.
        /// </summary>
        public void MostrarJanelaPrincipal()
        {
            try
            {
                if (!IsVisible) Show();

                ShowInTaskbar = true;

                if (WindowState == WindowState.Minimized)
                    WindowState = WindowState.Normal;

                if (!_usuarioLogado)
                    NavegarParaTela(new Views.TelaLogin(this));

                Activate();
                // Switching Topmost on and straight off brings the window in front of other
                // applications without keeping it always on top.
                Topmost = true;
                Topmost = false;
                Focus();

                CriarLauncher();
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Erro ao mostrar janela principal: " + ex.Message);
            }
        }

        /// <summary>
        /// The launcher is ensured after hiding, so the user always has a way to reopen the window
        /// unless the launcher is disabled.
        /// </summary>
        public void OcultarJanelaPrincipal()
        {
            try
            {
                ShowInTaskbar = false;
                Hide();
                CriarLauncher();
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Erro ao ocultar janela principal: " + ex.Message);
            }
        }

        /// <summary>
        /// A visible window that is not minimised gets hidden; any other state gets shown. The
        /// tray's left click and the launcher both call this.
        /// </summary>
        public void AlternarJanelaPrincipal()
        {
            try
            {
                if (IsVisible && WindowState != WindowState.Minimized)
                    OcultarJanelaPrincipal();
                else
                    MostrarJanelaPrincipal();
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Erro ao alternar janela principal pelo launcher: " + ex.Message);
            }
        }
        /// <summary>
        /// Handles three cases: launcher disabled, so close it; launcher already built, so only
        /// show it if hidden; otherwise build it at the saved position or in the bottom-right
        /// corner of the work area, then clamp it.
        /// </summary>
        private void CriarLauncher()
        {
            if (!_launcherFlutuanteAtivo)
            {
                FecharLauncher();
                return;
            }

            if (_launcher != null)
            {
                if (!_launcher.IsVisible) _launcher.Show();
                return;
            }

            _launcher = new FloatingLauncherWindow(this);
            var state = LerUiState();

            // Default corner example: with a work area ending at x 1920 and a launcher 60 wide,
            // Left = 1920 - 60 - 20 = 1840. Top is worked out the same way but 80 above the
            // bottom.
            _launcher.Left = state?.FloatingLeft ?? SystemParameters.WorkArea.Right - _launcher.Width - 20;
            _launcher.Top = state?.FloatingTop ?? SystemParameters.WorkArea.Bottom - _launcher.Height - 80;

            // A position saved on a larger or different screen is pulled back inside the current
            // work area.
            LimitarPosicaoLauncher(_launcher);
            _launcher.Show();
        }

        /// <summary>
        /// The field is nulled in finally so the next CriarLauncher builds a new window even if
        /// Close threw.
        /// </summary>
        private void FecharLauncher()
        {
            if (_launcher == null)
                return;

            try
            {
                _launcher.Close();
            }
            catch
            {
                // janela já pode estar em processo de fechamento
            }
            finally
            {
                _launcher = null;
            }
        }

        /// <summary>
        /// Changes the launcher only for the running session; nothing here writes the setting to a
        /// file.
        /// </summary>
        public void DefinirLauncherFlutuanteAtivo(bool ativo)
        {
            _launcherFlutuanteAtivo = ativo;

            if (ativo)
                CriarLauncher();
            else
                FecharLauncher();
        }

        /// <summary>
        /// Returns true when the file or key is missing, the value can't be read, or an error
        /// occurs. A JSON bool is used as it is. A number counts as true only when it is 1, so 2
        /// gives false. A string accepts "true"/"false" in any case, "1"/"sim" for true and
        /// "0"/"não"/"nao" for false; any other string falls through to true.
        /// </summary>
        private bool ObterLauncherFlutuanteAtivoConfigurado()
        {
            try
            {
                var caminhoConfigServico = ObterCaminhoConfigServico();
                if (!File.Exists(caminhoConfigServico))
                    return true;

                var json = JsonNode.Parse(File.ReadAllText(caminhoConfigServico))?.AsObject();
                var node = json?["LauncherFlutuanteAtivo"];
                if (node == null)
                    return true;

                if (node is JsonValue valor)
                {
                    if (valor.TryGetValue<bool>(out var booleano))
                        return booleano;

                    if (valor.TryGetValue<int>(out var numero))
                        return numero == 1;

                    if (valor.TryGetValue<string>(out var texto))
                    {
                        // Trimming lets " Sim " match; the comparisons ignore case.
                        texto = (texto ?? string.Empty).Trim();

                        if (bool.TryParse(texto, out var textoBooleano))
                            return textoBooleano;

                        if (texto == "1" ||
                            texto.Equals("sim", StringComparison.OrdinalIgnoreCase))
                            return true;

                        if (texto == "0" ||
                            texto.Equals("não", StringComparison.OrdinalIgnoreCase) ||
                            texto.Equals("nao", StringComparison.OrdinalIgnoreCase))
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Falha ao ler LauncherFlutuanteAtivo: " + ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Clamps the window inside the primary work area. Example with a work area from 0 to 1920
        /// and a width of 60: Left 1900 becomes min(1900, 1860) = 1860, and Left -50 becomes max(0,
        /// -50) = 0.
        /// </summary>
        public void LimitarPosicaoLauncher(Window janela)
        {
            janela.Left = Math.Max(SystemParameters.WorkArea.Left, Math.Min(janela.Left, SystemParameters.WorkArea.Right - janela.Width));
            janela.Top = Math.Max(SystemParameters.WorkArea.Top, Math.Min(janela.Top, SystemParameters.WorkArea.Bottom - janela.Height));
        }

        /// <summary>
        /// Overwrites the whole UI state file with the two coordinates. Errors are swallowed so
        /// dragging the launcher never throws.
        /// </summary>
        public void SalvarPosicaoLauncher(double left, double top)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(UiStatePath)!);
                File.WriteAllText(UiStatePath, JsonSerializer.Serialize(new UiState { FloatingLeft = left, FloatingTop = top }));
            }
            catch { }
        }

        /// <summary>
        /// Returns null when the file is missing or can't be read or parsed, so callers fall back
        /// to the default position.
        /// </summary>
        private UiState LerUiState()
        {
            try { return File.Exists(UiStatePath) ? JsonSerializer.Deserialize<UiState>(File.ReadAllText(UiStatePath)) : null; }
            catch { return null; }
        }

        /// <summary>
        /// Writes the process id, the current UTC time and the login flag for whatever reads the
        /// heartbeat file. Each write replaces the previous one, and IO errors are ignored.
        /// </summary>
        private void GravarHeartbeat()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(HeartbeatPath)!);
                File.WriteAllText(HeartbeatPath, System.Text.Json.JsonSerializer.Serialize(new
                {
                    ProcessId = Environment.ProcessId,
                    LastHeartbeatUtc = DateTime.UtcNow,
                    UsuarioLogado = _usuarioLogado,
                    Visivel = true
                }));
            }
            catch { }
        }

        /// <summary>
        /// Checks only the AutoStart task. When the query says it is absent, the task is created
        /// again.
        /// </summary>
        private void ValidarTarefasGerenciador()
        {
            if (!TarefaExiste("ZaldeLia.Gerenciador.AutoStart"))
            {
                RegistrarLogErro("Tarefa AutoStart do Gerenciador não encontrada.");
                GarantirTarefasGerenciador();
            }
        }

        /// <summary>
        /// The task runs at logon after a 30-second delay, at the highest run level, with
        /// "--hidden"; /F overwrites any existing task of that name. Afterwards the Recover task is
        /// deleted if it exists.
        /// </summary>
        private void GarantirTarefasGerenciador()
        {
            try
            {
                // ProcessPath/Assembly + --hidden para iniciar oculto.
                var exePath = Environment.ProcessPath ?? Assembly.GetExecutingAssembly().Location;
                // The escaped quotes make the /TR value read "path" --hidden, so schtasks keeps an
                // executable path with spaces as one token.
                var argsAutoStart = $"/Create /SC ONLOGON /DELAY 0000:30 /TN \"ZaldeLia.Gerenciador.AutoStart\" /TR \"\\\"{exePath}\\\" --hidden\" /RL HIGHEST /F";
                CriarTarefa("ZaldeLia.Gerenciador.AutoStart", argsAutoStart);

                RemoverTarefaLegada("ZaldeLia.Gerenciador.Recover");
            }
            catch (Exception ex)
            {
                this.RegistrarLogErro("Falha ao configurar tarefas do Gerenciador: " + ex.Message);
            }
        }

        /// <summary>
        /// Waits up to 10 s, kills schtasks on timeout and throws TimeoutException. A non-zero exit
        /// code throws with the stderr text, and success is logged with stdout.
        /// </summary>
        private void CriarTarefa(string nome, string argumentos)
        {
            var p = new ProcessStartInfo("schtasks.exe", argumentos)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using var process = Process.Start(p) ?? throw new InvalidOperationException($"Não foi possível iniciar schtasks para '{nome}'.");
            if (!process.WaitForExit(10000))
            {
                try { process.Kill(); } catch { }
                throw new System.TimeoutException($"Timeout ao configurar a tarefa '{nome}'.");
            }

            var stdout = process.StandardOutput.ReadToEnd();
            var stderr = process.StandardError.ReadToEnd();
            if (process.ExitCode != 0)
                throw new InvalidOperationException($"Falha ao configurar '{nome}'. ExitCode={process.ExitCode}. {stderr}");

            this.RegistrarLogErro($"Tarefa '{nome}' configurada. {stdout}");
        }

        /// <summary>
        /// Exit code 0 means the task was found. A 5-second timeout, a failed start or any
        /// exception counts as "absent", which leads to a create with /F.
        /// </summary>
        private static bool TarefaExiste(string nome)
        {
            try
            {
                var p = new ProcessStartInfo("schtasks.exe", $"/Query /TN \"{nome}\"")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                using var process = Process.Start(p);
                return process != null && process.WaitForExit(5000) && process.ExitCode == 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Waits up to 5 s and ignores every outcome, including the task not existing.
        /// </summary>
        private static void RemoverTarefaLegada(string nome)
        {
            try
            {
                var p = new ProcessStartInfo("schtasks.exe", $"/Delete /TN \"{nome}\" /F")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false
                };
                using var process = Process.Start(p);
                process?.WaitForExit(5000);
            }
            catch { }
        }
        /// <summary>
        /// Appends one timestamped line, in local time and 24-hour format, to the log file under
        /// C:\ZALDELIA\Log; informational messages go here too. Any IO error is swallowed so
        /// logging can never throw into UI code.
        /// </summary>
        private void RegistrarLogErro(string mensagem)
        {
            try
            {
                var logDir = System.IO.Path.Combine(@"C:\ZALDELIA\Log");

                System.IO.Directory.CreateDirectory(logDir);

                var arquivo = System.IO.Path.Combine(logDir, "ZaldeLia.Gerenciador.log");
                var texto = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {mensagem}{Environment.NewLine}";
                System.IO.File.AppendAllText(arquivo, texto);
            }
            catch
            {
                // não pode derrubar UI
            }
        }

        /// <summary>
        /// The line gets the context in brackets, the current API URL, and the detail or a default
        /// "Falha de comunicação" text. When an exception is passed, its full ToString follows on a
        /// new line.
        /// </summary>
        public void RegistrarErroTecnico(string contexto, Exception? ex = null, string? detalhe = null)
        {
            var msg = $"[{contexto}] URL={_apiBaseUrl} | {(detalhe ?? "Falha de comunicação")}";
            if (ex != null) msg += Environment.NewLine + ex;
            RegistrarLogErro(msg);
        }

        /// <summary>
        /// Reads appsettings.Production.crypt.json from the ZaldeLia.Servico folder under the
        /// install directory. The top-level "ZaldeLia.API" URL wins over Api.BaseUrl, and
        /// IgnoreCert is read only from the Api section as a string. A missing file, blank content
        /// or invalid JSON is logged and leaves the defaults in place.
        /// </summary>
        private void LoadApiConfigFromServiceSettingsIfExists()
        {
            try
            {
                var baseEffectiveDir = AppDomain.CurrentDomain.BaseDirectory;
                var servicePath = Path.Combine(baseEffectiveDir, "ZaldeLia.Servico", "appsettings.Production.crypt.json");
                RegistrarLogErro("AppSettings Serviço (preferência): " + servicePath);

                if (!File.Exists(servicePath))
                {
                    RegistrarLogErro("AppSettings Serviço não encontrado (ok).");
                    return;
                }

                var rawText = File.ReadAllText(servicePath);
                if (string.IsNullOrWhiteSpace(rawText))
                {
                    RegistrarLogErro("AppSettings Serviço vazio (ok).");
                    return;
                }

                JsonObject json;
                try
                {
                    json = JsonNode.Parse(rawText)?.AsObject();
                }
                catch (Exception exJson)
                {
                    RegistrarLogErro("JSON inválido no appsettings do serviço: " + exJson.Message);
                    return;
                }

                // The JSON literal null parses to a null node, which leaves nothing to read.
                if (json == null) return;

                // Preferido: ZaldeLia.API | Api.BaseUrl
                var urlFromApiSection = json["ZaldeLia.API"]?.GetValue<string>();
                var urlFromBaseSection = json["Api"]?.AsObject()?["BaseUrl"]?.GetValue<string>();
                var ignoreFromApi = json["Api"]?.AsObject()?["IgnoreCert"]?.GetValue<string>();

                // Example: "ZaldeLia.API" is blank and Api.BaseUrl is set, so the BaseUrl value is
                // the one applied.
                var urlFinal = !string.IsNullOrWhiteSpace(urlFromApiSection) ? urlFromApiSection : urlFromBaseSection;
                if (!string.IsNullOrWhiteSpace(urlFinal))
                {
                    ApplyApiUrlIfValid(urlFinal);
                    RegistrarLogErro("API carregada do appsettings do serviço => " + _apiBaseUrl);
                }

                if (!string.IsNullOrWhiteSpace(ignoreFromApi) && bool.TryParse(ignoreFromApi, out var ignoreCert))
                {
                    _ignoreCert = ignoreCert;
                    RegistrarLogErro("IgnoreCert carregado do serviço => " + _ignoreCert);
                }
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Falha lendo appsettings do serviço: " + ex.Message);
            }
        }

        /// <summary>
        /// Blank content is treated as "{}" so the root becomes an empty object and not null. When
        /// "ZaldeLia.API" is present, the Api section, including its IgnoreCert, is not read from
        /// this file.
        /// </summary>
        private void LoadLocalAppSettingsIfExists()
        {
            try
            {
                if (!File.Exists(_appSettingsPath))
                {
                    RegistrarLogErro("AppSettings Gerenciador não encontrado (ok).");
                    _appSettingsRoot = null;
                    return;
                }

                var rawText = File.ReadAllText(_appSettingsPath);
                if (string.IsNullOrWhiteSpace(rawText))
                    rawText = "{}";

                try
                {
                    _appSettingsRoot = JsonNode.Parse(rawText)?.AsObject();
                }
                catch (Exception exJson)
                {
                    RegistrarLogErro("JSON inválido no appsettings.json do Gerenciador: " + exJson.Message);
                    _appSettingsRoot = null;
                    return;
                }

                if (_appSettingsRoot == null)
                    return;

                // Preferido: ZaldeLia.API
                var url = _appSettingsRoot["ZaldeLia.API"]?.GetValue<string>();
                if (!string.IsNullOrWhiteSpace(url))
                {
                    ApplyApiUrlIfValid(url);
                    RegistrarLogErro("API carregada do appsettings.json (ZaldeLia.API) => " + _apiBaseUrl);
                }
                else
                {
                    // Alternativa: Api.BaseUrl / Api.IgnoreCert
                    var apiSec = _appSettingsRoot["Api"]?.AsObject();
                    var baseUrl = apiSec?["BaseUrl"]?.GetValue<string>();
                    var ignore = apiSec?["IgnoreCert"]?.GetValue<string>();

                    if (!string.IsNullOrWhiteSpace(baseUrl))
                    {
                        ApplyApiUrlIfValid(baseUrl);
                        RegistrarLogErro("API carregada do appsettings.json (Api:BaseUrl) => " + _apiBaseUrl);
                    }

                    if (!string.IsNullOrWhiteSpace(ignore) && bool.TryParse(ignore, out var ignoreCert))
                    {
                        _ignoreCert = ignoreCert;
                        RegistrarLogErro("IgnoreCert carregado do appsettings.json => " + _ignoreCert);
                    }
                }
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Falha lendo appsettings.json do Gerenciador: " + ex.Message);
            }
        }

        private void ApplyApiUrlIfValid(string urlFromSettings)
        {
            if (!Uri.TryCreate(NormalizeBaseUrl(urlFromSettings), UriKind.Absolute, out var uri))
            {
                RegistrarLogErro("URL inválida em settings: " + urlFromSettings);
                return;
            }

            var scheme = uri.Scheme;
            var host = uri.Host;
            // The default port is left out, so https on 443 gives no ":443".
            var port = uri.IsDefaultPort ? "" : $":{uri.Port}";

            // ✅ preserva path e remove "/"
            var path = uri.AbsolutePath?.TrimEnd('/') ?? "";
            if (path == "/") path = "";

            _apiBaseUrl = $"{scheme}://{host}{port}{path}";
            _ignoreCert = _ignoreCert || uri.IsLoopback;
            RegistrarLogErro("API normalizada aplicada: " + _apiBaseUrl);
        }

        private static string NormalizeBaseUrl(string raw)
        {
            var txt = raw?.Trim() ?? "";
            if (!txt.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                !txt.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                txt = "https://" + txt;
            }
            return txt.TrimEnd('/');
        }

        /// <summary>
        /// Lets screens change the URL or certificate flag at runtime. Disposing the client makes
        /// the next GetApi build one with the new values, while the token and company id stay in
        /// their fields.
        /// </summary>
        public void ConfigureApi(string baseUrl = null, bool? ignoreCert = null)
        {
            if (!string.IsNullOrWhiteSpace(baseUrl))
                ApplyApiUrlIfValid(baseUrl);

            if (ignoreCert.HasValue)
                _ignoreCert = ignoreCert.Value;

            _apiHttp?.Dispose();
            _apiHttp = null;
        }

        /// <summary>
        /// Builds the client once with a 30-second timeout and puts the stored bearer token and
        /// company header back on it. Later calls return the same instance until ConfigureApi or
        /// ResetarClienteApi clears it.
        /// </summary>
        public ApiHttp GetApi()
        {
            if (_apiHttp != null)
                return _apiHttp;

            var opt = new ApiClientOptions
            {
                BaseUrl = _apiBaseUrl,
                IgnoreServerCertificate = _ignoreCert,
                TimeoutSeconds = 30
            };

            _apiHttp = new ApiHttp(opt);

            if (!string.IsNullOrWhiteSpace(_jwtToken))
                _apiHttp.SetBearer(_jwtToken);

            if (_idEmpresa > 0)
                _apiHttp.SetEmpresaIdHeader(_idEmpresa);

            return _apiHttp;
        }
        /// <summary>
        /// Called on every third failed auto-login attempt, so the next attempt builds a new HTTP
        /// client through GetApi.
        /// </summary>
        private void ResetarClienteApi()
        {
            try
            {
                _apiHttp?.Dispose();
            }
            catch
            {
                // ignore
            }

            _apiHttp = null;
            RegistrarLogErro("Cliente HTTP da API reinicializado após falhas consecutivas.");
        }


        // =========================
        // Fachada: Atendimento / Pedido (ZaldeLia.Core.DTOs.API)
        // =========================

        public AtendimentoApi GetAtendimentoApi() => new AtendimentoApi(GetApi());
        public PedidoApi GetPedidoApi() => new PedidoApi(GetApi());

        /// <summary>
        /// Stores the token for future clients and, when a client already exists, updates its
        /// bearer right away.
        /// </summary>
        public void DefinirJwtToken(string token)
        {
            _jwtToken = token;
            _apiHttp?.SetBearer(token);
        }

        /// <summary>
        /// Returns false when silent login yields no token, and true once the post-login screen has
        /// loaded. A failure while loading that screen is logged and rethrown to the caller.
        /// </summary>
        private async Task<bool> TentarAutoLoginAsync()
        {
            string token;

            try
            {
                token = await SilentLoginAsync();
            }
            catch (Exception ex)
            {
                RegistrarLogErro($"Falha no auto-login via API: {ex}");
                return false;
            }

            if (string.IsNullOrWhiteSpace(token))
            {
                return false;
            }

            try
            {
                await OnLoginBemSucedidoAsync(false);
                _usuarioLogado = true;
                return true;
            }
            catch (Exception ex)
            {
                RegistrarLogErro($"Login realizado com sucesso, mas houve erro ao carregar a interface pós-login:{Environment.NewLine}{ex}");
                throw;
            }
        }

        /// <summary>
        /// Backoff by attempt count: 1 → 5 s, 2 → 10 s, 3 → 20 s, 4 → 30 s, then 60 s for every
        /// attempt after that. Attempts 3, 6, 9 and so on also reset the HTTP client. The loop ends
        /// on success or when a newer call cancels it.
        /// </summary>
        private async Task ExecutarAutoLoginResilienteAsync()
        {
            _autoLoginRecoveryCts?.Cancel();
            _autoLoginRecoveryCts = new CancellationTokenSource();
            var ct = _autoLoginRecoveryCts.Token;

            while (!ct.IsCancellationRequested)
            {
                try
                {
                    var ok = await TentarAutoLoginAsync();
                    if (ok)
                    {
                        _tentativasAutoLogin = 0;
                        GravarHeartbeat();
                        RegistrarLogErro("Auto-login recuperado com sucesso.");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    RegistrarLogErro("Falha temporária no auto-login: " + ex.Message);
                }

                _tentativasAutoLogin++;

                if (_tentativasAutoLogin > 0 && _tentativasAutoLogin % 3 == 0)
                {
                    ResetarClienteApi();
                }

                // Example: the fifth consecutive failure waits 60 s, and so does every one after
                // it.
                var delaySegundos = _tentativasAutoLogin switch
                {
                    1 => 5,
                    2 => 10,
                    3 => 20,
                    4 => 30,
                    _ => 60
                };

                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(delaySegundos), ct);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns null if the settings root, AES key, encrypted section or either credential is
        /// missing, and on any failure. On success it applies the token, sets the company id when
        /// the server sent one, and stores the credentials again with that company id.
        /// </summary>
        private async Task<string> SilentLoginAsync()
        {
            try
            {
                if (_appSettingsRoot == null || string.IsNullOrWhiteSpace(_aesKey)) return null;

                var autoLogin = _appSettingsRoot["AutoLoginEncrypted"]?.AsObject();
                if (autoLogin == null) return null;

                var userEnc = autoLogin["Username"]?.GetValue<string>();
                var passEnc = autoLogin["Password"]?.GetValue<string>();

                if (string.IsNullOrWhiteSpace(userEnc) || string.IsNullOrWhiteSpace(passEnc))
                    return null;

                // Both values are decrypted with the machine key. A wrong key throws inside this
                // try, so the method returns null.
                var login = AesSecurity.Decrypt(userEnc, _aesKey);
                var senha = AesSecurity.Decrypt(passEnc, _aesKey);

                // Goes through GetApi directly, not through CallApiWithAutoReauthAsync, so a
                // failed login is never itself retried.
                var res = await GetApi().LoginBasicAsync(login, senha);

                if (!res.Success || res.Data == null || string.IsNullOrWhiteSpace(res.Data.Token))
                    return null;

                var token = res.Data.Token;

                // aplica token
                DefinirJwtToken(token);

                // ✅ Atualiza o contexto local de empresa pelo retorno do login
                if (res.Data.Empresa > 0)
                    DefinirIdEmpresa(res.Data.Empresa);

                // ✅ Atualiza o Encrypted com a empresa retornada pelo login
                // (usa a empresa do JWT/server quando informada)
                SaveAutoLoginCredentials(login, senha, res.Data.Empresa > 0 ? res.Data.Empresa : _idEmpresa);

                return token;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only one silent relogin runs at a time. A caller that waited still runs its own login
        /// once the lock is free.
        /// </summary>
        private async Task<bool> RenovarTokenComLockAsync()
        {
            await _reloginLock.WaitAsync();
            try
            {
                var token = await SilentLoginAsync();
                return !string.IsNullOrWhiteSpace(token);
            }
            finally
            {
                _reloginLock.Release();
            }
        }

        /// <summary>
        /// Runs the call. On a 401 it relogs in under the lock and repeats the call once on the
        /// same client instance; the second result is returned as it is, even if it is another 401.
        /// When the relogin fails, a Fail result keeps the original status code and error, or a
        /// default message.
        /// </summary>
        private async Task<ApiResult<T>> CallApiWithAutoReauthAsync<T>(
            Func<ApiHttp, Task<ApiResult<T>>> invoker)
        {
            var api = GetApi();
            var res = await invoker(api);

            if (res.StatusCode != System.Net.HttpStatusCode.Unauthorized)
                return res;

            var renovou = await RenovarTokenComLockAsync();
            if (!renovou)
                return ApiResult<T>.Fail(
                    string.IsNullOrWhiteSpace(res.Error) ? "Não foi possível renovar o token automaticamente." : res.Error,
                    res.StatusCode, null);

            return await invoker(api);
        }

        /// <summary>
        /// Trims the path and strips its leading slashes. Example: " /empresa/5 " becomes
        /// "empresa/5"; null or blank becomes an empty string.
        /// </summary>
        private static string NormalizarPathApi(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return string.Empty;

            var p = path.Trim();
            return p.TrimStart('/');
        }

        // --- GETs ---
        public Task<ApiResult<T>> ApiGetAsync<T>(string path)
            => CallApiWithAutoReauthAsync(api => api.GetAsync<T>(NormalizarPathApi(path)));

        // --- POSTs ---
        public Task<ApiResult<TOut>> ApiPostAsync<TIn, TOut>(string path, TIn body)
            => CallApiWithAutoReauthAsync(api => api.PostAsync<TIn, TOut>(NormalizarPathApi(path), body));

        public Task<ApiResult<TOut>> ApiPostNoBodyAsync<TOut>(string path)
            => CallApiWithAutoReauthAsync(api => api.PostNoBodyAsync<TOut>(NormalizarPathApi(path)));

        // --- PUT/PATCH/DELETE ---
        public Task<ApiResult<TOut>> ApiPutAsync<TIn, TOut>(string path, TIn body)
            => CallApiWithAutoReauthAsync(api => api.PutAsync<TIn, TOut>(NormalizarPathApi(path), body));

        public Task<ApiResult<TOut>> ApiPatchAsync<TIn, TOut>(string path, TIn body)
            => CallApiWithAutoReauthAsync(api => api.PatchAsync<TIn, TOut>(NormalizarPathApi(path), body));

        public Task<ApiResult<TOut>> ApiDeleteAsync<TOut>(string path)
            => CallApiWithAutoReauthAsync(api => api.DeleteAsync<TOut>(NormalizarPathApi(path)));




        public string ObterChaveAes() => _aesKey;

        /// <summary>
        /// Returns null when there is no settings root or AES key, when the encrypted value is
        /// missing, or when decryption fails. None of these null results is cached.
        /// </summary>
        public string ObterConnectionString()
        {
            if (_connString != null)
                return _connString;

            if (_appSettingsRoot == null || string.IsNullOrEmpty(_aesKey))
                return null;

            try
            {
                var connEnc = _appSettingsRoot["ConnectionStringsEncrypted"]?.GetValue<string>();
                if (string.IsNullOrWhiteSpace(connEnc))
                {
                    RegistrarLogErro("ConnectionStringsEncrypted ausente em appsettings.json.");
                    return null;
                }

                _connString = AesSecurity.Decrypt(connEnc, _aesKey);
                return _connString;
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Falha ao desencriptar ConnectionStringsEncrypted: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Needs the AES key and settings path, and loads or creates the settings root if it is
        /// null. Login, password and company id are each encrypted and stored under
        /// AutoLoginEncrypted, and the current URL and IgnoreCert are written alongside. Exceptions
        /// from reading, encrypting or writing propagate to the caller.
        /// </summary>
        public void SaveAutoLoginCredentials(string login, string senha, int idEmpresa)
        {
            if (string.IsNullOrEmpty(_aesKey) || string.IsNullOrEmpty(_appSettingsPath))
                return;

            if (_appSettingsRoot == null)
            {
                if (File.Exists(_appSettingsPath))
                {
                    var raw = File.ReadAllText(_appSettingsPath);
                    _appSettingsRoot = JsonNode.Parse(string.IsNullOrWhiteSpace(raw) ? "{}" : raw)?.AsObject()
                                       ?? new JsonObject();
                }
                else
                {
                    _appSettingsRoot = new JsonObject();
                }
            }

            var loginEnc = AesSecurity.Encrypt(login, _aesKey);
            var passEnc = AesSecurity.Encrypt(senha, _aesKey);
            var empEnc = AesSecurity.Encrypt(idEmpresa.ToString(), _aesKey);

            // Reuses the existing section object so keys other than the three set below are kept.
            var obj = _appSettingsRoot["AutoLoginEncrypted"] as JsonObject ?? new JsonObject();

            obj["Username"] = loginEnc;
            obj["Password"] = passEnc;
            obj["IdEmpresa"] = empEnc;

            _appSettingsRoot["AutoLoginEncrypted"] = obj;

            _appSettingsRoot["ZaldeLia.API"] = _apiBaseUrl;

            // ✅ garante que IgnoreCert também fica salvo
            var apiObj = _appSettingsRoot["Api"] as JsonObject ?? new JsonObject();
            apiObj["BaseUrl"] = _apiBaseUrl;
            // bool.ToString writes "True" or "False". The settings loaders read it back with
            // bool.TryParse, which ignores case.
            apiObj["IgnoreCert"] = _ignoreCert.ToString();
            _appSettingsRoot["Api"] = apiObj;

            var plainOptions = new JsonSerializerOptions { WriteIndented = true };
            File.WriteAllText(_appSettingsPath, _appSettingsRoot.ToJsonString(plainOptions));
        }

        /// <summary>
        /// Removes only the encrypted credentials, so the next silent login returns null and the
        /// login screen is needed. Other settings stay as they are.
        /// </summary>
        public void LimparAutoLoginCredentials()
        {
            try
            {
                if (_appSettingsRoot == null || string.IsNullOrWhiteSpace(_appSettingsPath))
                    return;

                _appSettingsRoot.Remove("AutoLoginEncrypted");

                var plainOptions = new JsonSerializerOptions { WriteIndented = true };
                File.WriteAllText(_appSettingsPath, _appSettingsRoot.ToJsonString(plainOptions));
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Erro ao limpar AutoLoginEncrypted: " + ex);
            }
        }

        /// <summary>
        /// Also updates the header on the current client when one exists; a client built later
        /// takes the id from this field.
        /// </summary>
        public void DefinirIdEmpresa(int id)
        {
            _idEmpresa = id;

            // ✅ se já tem instância, apenas atualiza o header
            _apiHttp?.SetEmpresaIdHeader(id);
        }

        public int ObterIdEmpresa() => _idEmpresa;

        /// <summary>
        /// Falls back to "Empresa {id}" until CarregarEmpresaShellAsync has loaded a name.
        /// </summary>
        public string ObterNomeEmpresa()
        {
            if (!string.IsNullOrWhiteSpace(_nomeEmpresa))
                return _nomeEmpresa;

            return $"Empresa {_idEmpresa}";
        }

        /// <summary>
        /// Reads automation_health.json from the state folder with case-insensitive property names.
        /// Returns null when the file is missing or can't be parsed.
        /// </summary>
        public AutomationHealthView ObterHealthAutomation()
        {
            try
            {
                var file = @"C:\ZALDELIA\state\automation_health.json";
                if (!File.Exists(file)) return null;

                return System.Text.Json.JsonSerializer.Deserialize<AutomationHealthView>(File.ReadAllText(file), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            catch { return null; }
        }

        /// <summary>
        /// The Windows service's state comes first: not installed, stopped or pending says it all.
        /// While it runs, the status is the one the 15 s loop last worked out from the health file.
        /// </summary>
        public AutomationResolvedState ObterEstadoResolvidoAutomation()
        {
            var health = ObterHealthAutomation();
            AutomationServiceState servico;

            try
            {
                // Reading Status queries the service. When the service is not installed this
                // throws InvalidOperationException, and the result carries only the health data.
                using var service = new ServiceController(ServiceName);
                servico = new AutomationServiceState { Instalado = true, Status = service.Status };
            }
            catch (InvalidOperationException)
            {
                return new AutomationResolvedState { Health = health };
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Falha ao consultar o serviço Automation: " + ex.Message);
                return new AutomationResolvedState
                {
                    Status = "Unknown",
                    Titulo = "Serviço indisponível",
                    Detalhe = "Não foi possível consultar o serviço ZaldeLia.Automation.",
                    Acao = AutomationManualAction.Gerenciar,
                    Health = health
                };
            }

            // A stopped service offers the Iniciar action whatever the health file says.
            if (servico.Status == ServiceControllerStatus.Stopped)
                return new AutomationResolvedState
                {
                    Status = "ServiceStopped",
                    Titulo = "Serviço parado",
                    Detalhe = "O serviço ZaldeLia.Automation está parado.",
                    Acao = AutomationManualAction.Iniciar,
                    Health = health,
                    Service = servico
                };

            if (servico.Iniciando || servico.Parando)
                return new AutomationResolvedState
                {
                    Status = servico.Iniciando ? "StartPending" : "StopPending",
                    Titulo = servico.Iniciando ? "Inicializando..." : "Parando...",
                    Detalhe = servico.Iniciando ? "O serviço ZaldeLia.Automation está iniciando." : "O serviço ZaldeLia.Automation está parando.",
                    TemProblema = false,
                    Health = health,
                    Service = servico
                };

            // Any other state that is not running gets a title built from the enum name, for
            // example "Serviço Paused", and offers Gerenciar.
            if (!servico.Rodando)
                return new AutomationResolvedState
                {
                    Status = servico.Status.ToString(),
                    Titulo = "Serviço " + servico.Status,
                    Detalhe = "O serviço ZaldeLia.Automation não está em execução.",
                    Acao = AutomationManualAction.Gerenciar,
                    Health = health,
                    Service = servico
                };

            // The loop may not have run since the service started.
            var status = _ultimoStatusHealth == "ServiceStopped" ? "Recovering" : _ultimoStatusHealth;

            // Until the health file reports startup finished, any cached status other than Healthy
            // is reported as Recovering. Example: a cached "ApiUnavailable" with StartupConcluido
            // false gives "Inicializando...".
            if (status != "Healthy" && health?.StartupConcluido != true)
                return new AutomationResolvedState
                {
                    Status = "Recovering",
                    Titulo = "Inicializando...",
                    Detalhe = "O ZaldeLia.Automation está em execução e concluindo a inicialização.",
                    TemProblema = false,
                    Health = health,
                    Service = servico
                };

            // Any status not in the list gets the title "Serviço com problema". Every status other
            // than Healthy is flagged as a problem and offers Reiniciar.
            return new AutomationResolvedState
            {
                Status = status,
                Titulo = status switch
                {
                    "Healthy" => "Online",
                    "Recovering" => "Recuperando",
                    "InternetUnavailable" => "Sem internet",
                    "DatabaseUnavailable" => "Banco indisponível",
                    "ApiUnavailable" => "API indisponível",
                    "AuthenticationError" => "Falha de autenticação",
                    "TimeZoneUnavailable" => "Timezone indisponível",
                    "OperationalStalled" => "Sem processamento",
                    "AutomationStale" => "Sem resposta",
                    _ => "Serviço com problema"
                },
                Detalhe = status == "Healthy"
                    ? "Funcionando normalmente."
                    : "O Automation continuará tentando recuperar o serviço automaticamente.",
                TemProblema = status != "Healthy",
                Acao = status == "Healthy" ? AutomationManualAction.Nenhuma : AutomationManualAction.Reiniciar,
                Health = health,
                Service = servico
            };
        }

        /// <summary>
        /// As the Automation last reported it in its health file; all null while there is none.
        /// </summary>
        public GerenciadorConnectivityState ObterDiagnosticoConectividade()
        {
            // Copies the connectivity fields from the health file; a blank time zone id becomes
            // null.
            var health = ObterHealthAutomation();
            if (health == null)
                return new GerenciadorConnectivityState();

            return new GerenciadorConnectivityState
            {
                InternetDisponivel = health.InternetDisponivel,
                ApiDisponivel = health.ApiDisponivel,
                UltimaInternetOkUtc = health.UltimaInternetOkUtc,
                UltimaApiOkUtc = health.UltimaApiOkUtc,
                TimeZoneId = string.IsNullOrWhiteSpace(health.TimeZoneId) ? null : health.TimeZoneId,
                AtualizadoEmUtc = health.UltimoCicloUtc
            };
        }

        /// <summary>
        /// Does nothing without a company id. The lookup goes through ApiGetAsync, so a 401
        /// triggers a relogin. A blank trade name falls back to "Empresa {id}". Errors are logged
        /// and never rethrown.
        /// </summary>
        private async Task CarregarEmpresaShellAsync()
        {
            try
            {
                if (_idEmpresa <= 0) return;
                var res = await this.ApiGetAsync<ZaldeLia.Gerenciador.Views.EmpresaDto>($"/empresa/{_idEmpresa}");
                if (!res.Success || res.Data == null) return;
                _nomeEmpresa = string.IsNullOrWhiteSpace(res.Data.NomeFantasia) ? $"Empresa {_idEmpresa}" : res.Data.NomeFantasia.Trim();
                _cnpjEmpresa = res.Data.Cnpj ?? "";
                TxtEmpresaSidebar.Text = _nomeEmpresa;
                TxtEmpresaFooter.Text = "Empresa: " + _nomeEmpresa;
            }
            catch (Exception ex) { RegistrarErroTecnico("Carregar empresa do shell", ex); }
        }

        public string ObterVersaoSistema() =>
            Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "--";

        public string ObterAmbienteSistema()
        {
            var url = (_apiBaseUrl ?? string.Empty).Trim().TrimEnd('/');

            if (url.Equals("https://hml.api.pedidos.example", StringComparison.OrdinalIgnoreCase))
                return "HML";

            if (url.Equals("https://api.pedidos.example", StringComparison.OrdinalIgnoreCase))
                return "Produção";

            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                if (uri.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                    uri.Host.Equals("127.0.0.1", StringComparison.OrdinalIgnoreCase))
                    return "Desenvolvimento";
            }

            return "Personalizado";
        }

        private string ObterNomeAmbiente() => ObterAmbienteSistema();

        /// <summary>
        /// Counts the *.json files in the Pendente_Impressao folder and shows the count in the tray
        /// tooltip. A balloon appears only when the count rose since the last tick; for example 2 →
        /// 3 shows "3 pedidos", while 3 → 2 shows nothing. A missing folder resets the count to 0.
        /// </summary>
        private void AtualizarContagemPendentesImpressao()
        {
            try
            {
                var pastaPadrao = @"C:\ZALDELIA\pedidos\Pendente_Impressao";
                if (!Directory.Exists(pastaPadrao))
                {
                    _ultimaContagemPendentes = 0;
                    TrayIcon.ToolTipText = "ZaldeLia.Gerenciador\nNenhum pedido pendente";
                    return;
                }

                int qtd = Directory.GetFiles(pastaPadrao, "*.json").Length;
                TrayIcon.ToolTipText = $"ZaldeLia.Gerenciador\nPedidos Pendentes: {qtd}";

                if (qtd > _ultimaContagemPendentes)
                {
                    TrayIcon.ShowBalloonTip(
                        "Novo pedido pendente",
                        $"Foram detectados {qtd} pedidos pendentes de impressão.",
                        Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info
                    );
                }

                _ultimaContagemPendentes = qtd;
            }
            catch
            {
                TrayIcon.ToolTipText = "ZaldeLia.Gerenciador\nErro ao verificar pendentes.";
            }
        }



        /// <summary>
        /// Works out the status in steps. It starts as ServiceStopped, then takes the health file's
        /// Status, then marks it stale or stalled by age. After that, the live service state can
        /// override it. It then updates the UI, caches the status, processes new-order events,
        /// rebuilds the notifications panel and shows a balloon when the status changed.
        /// </summary>
        private void AtualizarHealthAutomation()
        {
            try
            {
                var arquivo = @"C:\ZALDELIA\state\automation_health.json";

                string status = "ServiceStopped";

                var healthFileExists = File.Exists(arquivo);

                if (healthFileExists)
                {
                    using var json = System.Text.Json.JsonDocument.Parse(File.ReadAllText(arquivo));
                    var root = json.RootElement;

                    // A missing "Status" property or a JSON null gives Recovering.
                    status = root.TryGetProperty("Status", out var prop)
                        ? prop.GetString() ?? "Recovering"
                        : "Recovering";

                    DateTime ultimoCiclo = DateTime.MinValue;

                    var cicloValido = root.TryGetProperty("UltimoCicloUtc", out var cicloProp) &&
                                      DateTime.TryParse(
                                          cicloProp.GetString(),
                                          System.Globalization.CultureInfo.InvariantCulture,
                                          System.Globalization.DateTimeStyles.RoundtripKind,
                                          out ultimoCiclo
                                      );

                    // Either age being over 2 minutes marks the service stale. Example: the last
                    // cycle was 3 minutes ago but the file was written 10 s ago, so the status is
                    // AutomationStale. An unparsable cycle time counts as stale too.
                    var arquivoDesatualizado =
                        DateTime.UtcNow - File.GetLastWriteTimeUtc(arquivo) > TimeSpan.FromMinutes(2);

                    var cicloDesatualizado =
                        !cicloValido ||
                        DateTime.UtcNow - ultimoCiclo.ToUniversalTime() > TimeSpan.FromMinutes(2);

                    if (arquivoDesatualizado || cicloDesatualizado)
                    {
                        status = "AutomationStale";
                    }

                    // Only a Healthy status can be downgraded here. Example: the last successful
                    // order query was 4 minutes ago, so the status becomes OperationalStalled. A
                    // missing or unparsable value leaves it Healthy.
                    if (status == "Healthy" &&
                        root.TryGetProperty("UltimaConsultaPedidosSucessoUtc", out var consultaProp) &&
                        DateTime.TryParse(
                            consultaProp.GetString(),
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.RoundtripKind,
                            out var ultimaConsultaUtc) &&
                        DateTime.UtcNow - ultimaConsultaUtc.ToUniversalTime() > TimeSpan.FromMinutes(3))
                    {
                        status = "OperationalStalled";
                    }
                }

                try
                {
                    using var service = new System.ServiceProcess.ServiceController(ServiceName);

                    // A stopped service overrides anything the file says. A service that is not
                    // stopped but has no health file yet counts as Recovering. When the service
                    // can't be queried, the status from the file is kept.
                    if (service.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                    {
                        status = "ServiceStopped";
                    }
                    else if (!healthFileExists)
                    {
                        status = "Recovering";
                    }
                }
                catch
                {
                    // Serviço ainda não instalado. Mantém o status calculado pelo arquivo/ausência.
                }

                TxtHealth.Text = status switch
                {
                    "Healthy" => "● Sistema Online",
                    "InternetUnavailable" => "● Sem internet",
                    "ApiUnavailable" => "● Servidor indisponível",
                    "AuthenticationError" => "● Falha de autenticação",
                    "TimeZoneUnavailable" => "● Configuração indisponível",
                    "DatabaseUnavailable" => "● Banco indisponível",
                    "OperationalStalled" => "● Sem processamento",
                    "Recovering" => "● Recuperando...",
                    _ => "● Serviço com problema"
                };

                TxtHealth.Foreground = status == "Healthy"
                    ? Brushes.Green
                    : Brushes.OrangeRed;

                // The typed health model is read again for the panel and the menu screen; the
                // status computed above is not taken from it.
                var health = ObterHealthAutomation();
                // Cached before the steps below so ObterEstadoResolvidoAutomation and the restart
                // wait always see the latest status.
                _ultimoStatusHealth = status;
                ProcessarEventosNovoPedido();

                // Last-sync time comes from the API-ok time in the health file, then from the
                // file's write time, and is "--:--" when there is no file.
                var ultimaSync = health?.UltimaApiOkUtc?.ToLocalTime().ToString("HH:mm:ss")
                    ?? (healthFileExists
                        ? File.GetLastWriteTime(arquivo).ToLocalTime().ToString("HH:mm:ss")
                        : "--:--");
                TxtLastSync.Text = $"Última sincronização: {ultimaSync}";
                TxtAmbienteFooter.Text = $"Ambiente: {ObterNomeAmbiente()}";
                TxtConexaoFooter.Text = status == "Healthy" ? "Conexão: ● Online" : "Conexão: ● Atenção";

                if (MainContent.Content is TelaMenu telaMenu)
                    telaMenu.AtualizarHealth(health, status);

                AtualizarPainelNotificacoes(status, health);

                // Balloons fire only on a change, compared without case. The same status on later
                // ticks shows nothing, and a blank status never updates the stored value.
                if (string.IsNullOrWhiteSpace(status) ||
                    string.Equals(status, _ultimoHealthStatusNotificado, StringComparison.OrdinalIgnoreCase))
                    return;

                var statusAnterior = _ultimoHealthStatusNotificado;
                _ultimoHealthStatusNotificado = status;

                switch (status)
                {
                    case "InternetUnavailable":
                        TrayIcon.ShowBalloonTip(
                            "ZaldeLia - Sem internet",
                            "O ZaldeLia não está conseguindo receber pedidos porque a máquina está sem conexão com a internet. O sistema continuará tentando automaticamente.",
                            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning);
                        break;

                    case "ApiUnavailable":
                        TrayIcon.ShowBalloonTip(
                            "ZaldeLia - Servidor indisponível",
                            "A internet está funcionando, mas o ZaldeLia não está conseguindo acessar o servidor de pedidos. O sistema continuará tentando automaticamente.",
                            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning);
                        break;

                    case "AuthenticationError":
                        TrayIcon.ShowBalloonTip(
                            "ZaldeLia - Falha de autenticação",
                            "O ZaldeLia não conseguiu autenticar o serviço responsável pelo recebimento de pedidos. Uma nova tentativa será realizada automaticamente.",
                            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning);
                        break;

                    case "TimeZoneUnavailable":
                        TrayIcon.ShowBalloonTip(
                            "ZaldeLia - Configuração indisponível",
                            "Não foi possível carregar o timezone da empresa. Os pedidos estão sendo preservados e não serão liberados ao MMC até a recuperação.",
                            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning);
                        break;

                    case "OperationalStalled":
                        TrayIcon.ShowBalloonTip(
                            "ZaldeLia - Recebimento de pedidos interrompido",
                            "O ZaldeLia.Automation está em execução, mas deixou de consultar novos pedidos. O sistema está tentando se recuperar automaticamente.",
                            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Error);
                        break;

                    case "DatabaseUnavailable":
                        TrayIcon.ShowBalloonTip(
                            "ZaldeLia - Banco indisponível",
                            "A API está acessível, mas o banco de dados não está respondendo. O sistema continuará tentando automaticamente.",
                            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning);
                        break;

                    case "ServiceStopped":
                    case "AutomationStale":
                        TrayIcon.ShowBalloonTip(
                            "ZaldeLia - Serviço sem resposta",
                            "O serviço responsável pelo recebimento de pedidos não está respondendo. O sistema tentará recuperar automaticamente.",
                            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Error);
                        break;

                    // A return to Healthy shows "restored" only after a real problem status, not
                    // after startup (empty previous value) or Recovering.
                    case "Healthy":
                        if (!string.IsNullOrWhiteSpace(statusAnterior) &&
                            !statusAnterior.Equals("Healthy", StringComparison.OrdinalIgnoreCase) &&
                            !statusAnterior.Equals("Recovering", StringComparison.OrdinalIgnoreCase))
                        {
                            TrayIcon.ShowBalloonTip(
                                "ZaldeLia - Conexão restabelecida",
                                "O recebimento de pedidos voltou ao normal.",
                                Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info);
                        }
                        break;

                    // Shown only when the health file itself reports "Critical". Recovering has no
                    // case, so it shows no balloon.
                    case "Critical":
                        TrayIcon.ShowBalloonTip(
                            "ZaldeLia - Serviço com problema",
                            "O serviço responsável pelo recebimento de pedidos parou de responder corretamente. O ZaldeLia tentará reiniciar o serviço automaticamente.",
                            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Error);
                        break;
                }
            }
            catch
            {
                // ignora erros de leitura do health JSON
            }
        }
        /// <summary>
        /// Rebuilds the panel from scratch with the status card, an MMC card when the integration
        /// is active and has pending orders, and one card per unread order. Unread = order cards +
        /// 1 unless the status is Healthy with no health data or with zero MMC pending. Example: 2
        /// cards, Healthy, MMC 0 gives 2; the same with ApiUnavailable gives 3.
        /// </summary>
        private void AtualizarPainelNotificacoes(string status, AutomationHealthView health = null)
        {
            if (NotificationsPanel == null) return;
            NotificationsPanel.Children.Clear();

            string titulo = status switch
            {
                "Healthy" => "Conexão restabelecida",
                "InternetUnavailable" => "Sem conexão com a internet",
                "ApiUnavailable" => "Servidor do ZaldeLia indisponível",
                "AuthenticationError" => "Falha de autenticação",
                "TimeZoneUnavailable" => "Configuração indisponível",
                "DatabaseUnavailable" => "Banco indisponível",
                "OperationalStalled" => "Recebimento interrompido",
                "Recovering" => "Conexão em recuperação",
                _ => "Serviço com problema"
            };
            var mensagem = status == "Healthy"
                ? "O recebimento de pedidos está funcionando normalmente."
                : "O Automation continuará tentando recuperar o serviço automaticamente.";
            var card = new Border
            {
                Background = status == "Healthy" ? new SolidColorBrush(Colors.Honeydew) : new SolidColorBrush(Colors.MistyRose),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(12),
                Margin = new Thickness(0, 12, 0, 0)
            };
            var stack = new StackPanel();
            stack.Children.Add(new TextBlock { Text = titulo, FontWeight = FontWeights.SemiBold });
            stack.Children.Add(new TextBlock { Text = mensagem, TextWrapping = TextWrapping.Wrap, Foreground = Brushes.Gray, Margin = new Thickness(0, 5, 0, 0) });
            stack.Children.Add(new TextBlock { Text = "Agora", FontSize = 11, Foreground = Brushes.Gray, Margin = new Thickness(0, 7, 0, 0) });
            card.Child = stack;
            NotificationsPanel.Children.Add(card);

            if (health?.IntegracaoMmcAtiva == true && health.QuantidadePendenteMmc > 0)
            {
                var mmcCard = new Border
                {
                    Background = new SolidColorBrush(Colors.LightYellow),
                    CornerRadius = new CornerRadius(8),
                    Padding = new Thickness(12),
                    Margin = new Thickness(0, 12, 0, 0)
                };
                var mmcStack = new StackPanel();
                mmcStack.Children.Add(new TextBlock { Text = "Integração MMC pendente", FontWeight = FontWeights.SemiBold });
                mmcStack.Children.Add(new TextBlock
                {
                    Text = $"Existem {health.QuantidadePendenteMmc} pedidos aguardando importação. Pedido mais antigo: #{health.PedidoMmcMaisAntigo ?? "--"} • {health.TempoPedidoMmcMaisAntigoMinutos:N0} min.",
                    TextWrapping = TextWrapping.Wrap,
                    Foreground = Brushes.DarkGoldenrod,
                    Margin = new Thickness(0, 5, 0, 0)
                });
                mmcStack.Children.Add(new TextBlock { Text = "Verifique o integrador MMC.", FontSize = 11, Foreground = Brushes.DarkGoldenrod, Margin = new Thickness(0, 7, 0, 0) });
                mmcCard.Child = mmcStack;
                NotificationsPanel.Children.Add(mmcCard);
            }

            var unreadCount = _novosPedidosNaoLidos.Count + ((status == "Healthy" && (health == null || health.QuantidadePendenteMmc == 0)) ? 0 : 1);
            TxtUnread.Text = unreadCount.ToString();

            foreach (var pedido in _novosPedidosNaoLidos)
                NotificationsPanel.Children.Add(CriarNotificacaoNovoPedido(pedido));

            // The MMC balloon check runs on every panel rebuild, including after mark-as-read.
            AtualizarNotificacaoMmc(health);
        }

        /// <summary>
        /// Uses the order date as it is when set. Otherwise it takes the event time as UTC,
        /// converting a Local kind and treating Unspecified as UTC, and shows it in local time in
        /// pt-BR format. Both values at default give "--/--/---- --:--".
        /// </summary>
        private static string FormatarDataPedidoNotificacao(DateTime dataPedido, DateTime dataEventoUtc)
        {
            var cultura = System.Globalization.CultureInfo.GetCultureInfo("pt-BR");

            if (dataPedido != default)
                return dataPedido.ToString("dd/MM/yyyy HH:mm", cultura);

            if (dataEventoUtc == default)
                return "--/--/---- --:--";

            var utc = dataEventoUtc.Kind switch
            {
                DateTimeKind.Utc => dataEventoUtc,
                DateTimeKind.Local => dataEventoUtc.ToUniversalTime(),
                _ => DateTime.SpecifyKind(dataEventoUtc, DateTimeKind.Utc)
            };

            return utc.ToLocalTime().ToString("dd/MM/yyyy HH:mm", cultura);
        }

        private System.Windows.Controls.Border CriarNotificacaoNovoPedido(AutomationEventView pedido)
        {
            // Builds "name • R$ value", with either part optional. When both are missing, the line
            // below falls back to the queue text.
            var detalhes = string.IsNullOrWhiteSpace(pedido.NomeCliente) ? "" : pedido.NomeCliente;
            if (pedido.ValorTotal.HasValue)
                detalhes += string.IsNullOrWhiteSpace(detalhes) ? $"R$ {pedido.ValorTotal:N2}" : $" • R$ {pedido.ValorTotal:N2}";

            var stack = new StackPanel();
            stack.Children.Add(new TextBlock { Text = "Novo pedido recebido", FontWeight = FontWeights.SemiBold });
            stack.Children.Add(new TextBlock { Text = "Pedido #" + pedido.NumeroPedido, Margin = new Thickness(0, 5, 0, 0) });
            stack.Children.Add(new TextBlock
            {
                Text = string.IsNullOrWhiteSpace(detalhes) ? "Entrou na fila de processamento." : detalhes,
                Foreground = Brushes.Gray,
                FontSize = 11,
                Margin = new Thickness(0, 3, 0, 0)
            });
            stack.Children.Add(new TextBlock
            {
                Text = FormatarDataPedidoNotificacao(pedido.DataPedido, pedido.DataUtc),
                FontSize = 11,
                Foreground = Brushes.Gray,
                Margin = new Thickness(0, 7, 0, 0)
            });
            stack.Children.Add(CriarBotaoDetalhesNotificacao(pedido));
            return new System.Windows.Controls.Border { Background = new SolidColorBrush(Colors.AliceBlue), CornerRadius = new CornerRadius(8), Padding = new Thickness(12), Margin = new Thickness(0, 12, 0, 0), Child = stack };
        }

        /// <summary>
        /// Both the geometry and the button style are looked up with FindResource, which throws
        /// when a key is not in scope.
        /// </summary>
        private System.Windows.Controls.Button CriarBotaoDetalhesNotificacao(AutomationEventView pedido)
        {
            var conteudo = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            conteudo.Children.Add(new Viewbox
            {
                Width = 13,
                Height = 13,
                Margin = new Thickness(0, 0, 6, 0),
                Child = new System.Windows.Shapes.Path
                {
                    Data = (Geometry)FindResource("IconDetalhesGeometry"),
                    Stroke = Brushes.White,
                    StrokeThickness = 1.7,
                    StrokeStartLineCap = PenLineCap.Round,
                    StrokeEndLineCap = PenLineCap.Round,
                    StrokeLineJoin = PenLineJoin.Round
                }
            });
            conteudo.Children.Add(new TextBlock { Text = "Ver detalhes", VerticalAlignment = VerticalAlignment.Center });

            var botao = new System.Windows.Controls.Button
            {
                Content = conteudo,
                Style = (Style)FindResource("SecondaryButton"),
                Height = 32,
                MinWidth = 110,
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(0, 9, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                Cursor = System.Windows.Input.Cursors.Hand
            };
            botao.Click += async (_, _) => await AbrirDetalhePedidoNotificacaoAsync(pedido);
            return botao;
        }

        /// <summary>
        /// Keeps only the digits of the order number, so "#000123" becomes 123, and searches the
        /// API from the day before to the day after the event's local date, first page of 10. The
        /// item whose Numero parses to the same value is chosen, its detail is loaded by Id and
        /// shown in a modal window. Each failure shows a warning box.
        /// </summary>
        private async System.Threading.Tasks.Task AbrirDetalhePedidoNotificacaoAsync(AutomationEventView notificacao)
        {
            try
            {
                var numeroTexto = new string((notificacao.NumeroPedido ?? "").Where(char.IsDigit).ToArray());
                if (!long.TryParse(numeroTexto, out var numero) || numero <= 0)
                {
                    System.Windows.MessageBox.Show(
                        "Não foi possível identificar o número do pedido.",
                        "Detalhes do pedido",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Warning);
                    return;
                }

                // An event without a time falls back to today's date; otherwise the event time is
                // turned into local time for the search window.
                var referencia = notificacao.DataUtc == default
                    ? DateTime.Today
                    : notificacao.DataUtc.Kind switch
                    {
                        DateTimeKind.Utc => notificacao.DataUtc.ToLocalTime(),
                        DateTimeKind.Local => notificacao.DataUtc,
                        _ => DateTime.SpecifyKind(notificacao.DataUtc, DateTimeKind.Utc).ToLocalTime()
                    };

                var pedidoApi = GetPedidoApi();
                var inicio = referencia.Date.AddDays(-1);
                var fim = referencia.Date.AddDays(1);

                var resposta = await pedidoApi.ListarGerenciadorAsync(inicio, fim, numero, 1, 10);
                if (!resposta.Success || resposta.Data == null)
                {
                    System.Windows.MessageBox.Show(
                        resposta.Error ?? "Não foi possível localizar o pedido.",
                        "Detalhes do pedido",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Warning);
                    return;
                }

                var pedido = resposta.Data.Itens
                    .FirstOrDefault(x => long.TryParse(x.Numero, out var n) && n == numero);

                if (pedido == null)
                {
                    System.Windows.MessageBox.Show(
                        $"O pedido #{numero:D8} não foi localizado.",
                        "Detalhes do pedido",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Warning);
                    return;
                }

                var detalhe = await GetPedidoApi().ObterDetalheGerenciadorAsync(pedido.Id);
                if (!detalhe.Success || detalhe.Data == null)
                {
                    System.Windows.MessageBox.Show(
                        detalhe.Error ?? "Não foi possível carregar os detalhes do pedido.",
                        "Detalhes do pedido",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Warning);
                    return;
                }

                var janela = new PedidoDetalheWindow(detalhe.Data, this)
                {
                    Owner = this
                };
                janela.ShowDialog();
            }
            catch (Exception ex)
            {
                RegistrarErroTecnico("Notificações.AbrirDetalhePedido", ex);
                System.Windows.MessageBox.Show(
                    "Não foi possível carregar os detalhes do pedido.",
                    "Detalhes do pedido",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Reads the Automation's events file and this window's own state file of ids already
        /// shown. It takes NewOrder events not marked consumed and skips blank or already-shown
        /// ids. Events older than 30 minutes are recorded as shown without any card. The rest get a
        /// card and one combined balloon, and the state file is saved after each pass.
        /// </summary>
        private void ProcessarEventosNovoPedido()
        {
            try
            {
                const string eventosPath = @"C:\ZALDELIA\state\automation_events.json";
                const string estadoPath = @"C:\ZALDELIA\state\gerenciador_events_state.json";

                if (!File.Exists(eventosPath))
                    return;

                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    WriteIndented = true
                };
                var eventos = JsonSerializer.Deserialize<AutomationEventStateView>(
                    File.ReadAllText(eventosPath), options)
                    ?? new AutomationEventStateView();

                var estado = File.Exists(estadoPath)
                    ? JsonSerializer.Deserialize<GerenciadorEventState>(File.ReadAllText(estadoPath), options)
                      ?? new GerenciadorEventState()
                    : new GerenciadorEventState();

                const int maxIdadeMinutos = 30;
                var agora = DateTime.UtcNow;

                var novos = eventos.Eventos
                    .Where(x => x != null &&
                                string.Equals(x.Tipo, "NewOrder", StringComparison.OrdinalIgnoreCase) &&
                                !x.Consumido)
                    .ToList();

                var exibidos = new List<AutomationEventItemView>();

                foreach (var evento in novos)
                {
                    if (string.IsNullOrWhiteSpace(evento.Id) ||
                        estado.EventosExibidos.Contains(evento.Id, StringComparer.OrdinalIgnoreCase))
                        continue;

                    // Evento antigo ainda pendente: marca como exibido para não notificar depois.
                    if (agora - evento.DataUtc > TimeSpan.FromMinutes(maxIdadeMinutos))
                    {
                        estado.EventosExibidos.Add(evento.Id);
                        continue;
                    }

                    // Só entra na lista de não lidas se realmente mostrar notificação/balão.
                    exibidos.Add(evento);
                    estado.EventosExibidos.Add(evento.Id);

                    // Mantém o card visível no Gerenciador.
                    _novosPedidosNaoLidos.Add(new AutomationEventView
                    {
                        NumeroPedido = evento.NumeroPedido,
                        NomeCliente = evento.NomeCliente,
                        ValorTotal = evento.ValorTotal,
                        DataUtc = evento.DataUtc,
                        DataPedido = evento.DataPedido
                    });
                }

                if (exibidos.Count > 0)
                {
                    var titulo = exibidos.Count > 1
                        ? "ZaldeLia - Novos pedidos recebidos"
                        : "ZaldeLia - Novo pedido recebido";

                    // Up to 3 orders are listed one by one with client and value; 4 or more
                    // collapse into a single count line.
                    var texto = exibidos.Count > 3
                        ? $"{exibidos.Count} novos pedidos foram recebidos e adicionados à fila."
                        : string.Join("\n", exibidos.Select(x =>
                            $"Pedido #{x.NumeroPedido} recebido." +
                            (string.IsNullOrWhiteSpace(x.NomeCliente) ? "" : $"\nCliente: {x.NomeCliente}") +
                            (x.ValorTotal.HasValue ? $"\nValor: R$ {x.ValorTotal.Value:N2}" : "")
                        ));

                    TrayIcon.ShowBalloonTip(
                        titulo,
                        texto,
                        Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info);
                }

                // Distinct keeps each id's first position and TakeLast(500) keeps the 500 most
                // recently added ids, so the state file stays bounded.
                estado.EventosExibidos = estado.EventosExibidos
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .TakeLast(500)
                    .ToList();

                Directory.CreateDirectory(Path.GetDirectoryName(estadoPath)!);
                // Writing to a temp file and then File.Replace or File.Move puts the new state in
                // place as a whole file, never as a half-written one.
                var tmp = estadoPath + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(estado, options));
                if (File.Exists(estadoPath))
                    File.Replace(tmp, estadoPath, null);
                else
                    File.Move(tmp, estadoPath);
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Falha ao processar eventos de novos pedidos: " + ex.Message);
            }
        }


        /// <summary>
        /// Notifies only on transitions: 0 → more than 0 gives a warning, more than 0 → 0 gives an
        /// info balloon, and 2 → 5 gives nothing. The first call only records a baseline. An
        /// inactive integration counts as 0 pending.
        /// </summary>
        private void AtualizarNotificacaoMmc(AutomationHealthView health)
        {
            var quantidadeAtual = health?.IntegracaoMmcAtiva == true ? health.QuantidadePendenteMmc : 0;
            if (_ultimaQuantidadeMmcNotificada < 0)
            {
                _ultimaQuantidadeMmcNotificada = quantidadeAtual;
                return;
            }

            if (_ultimaQuantidadeMmcNotificada == 0 && quantidadeAtual > 0)
            {
                var texto = quantidadeAtual == 1
                    ? $"O pedido #{health?.PedidoMmcMaisAntigo ?? "--"} está aguardando importação pelo MMC há mais de 2 minutos."
                    : $"Existem {quantidadeAtual} pedidos aguardando importação pelo MMC. Pedido mais antigo: #{health?.PedidoMmcMaisAntigo ?? "--"}, há {health?.TempoPedidoMmcMaisAntigoMinutos:N0} minutos.";
                TrayIcon.ShowBalloonTip("ZaldeLia - Integração MMC pendente", texto + " Verifique se o integrador MMC está funcionando.", Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning);
            }
            else if (_ultimaQuantidadeMmcNotificada > 0 && quantidadeAtual == 0)
            {
                TrayIcon.ShowBalloonTip("ZaldeLia - Integração MMC normalizada", "Todos os pedidos pendentes foram importados pelo MMC.", Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info);
            }

            _ultimaQuantidadeMmcNotificada = quantidadeAtual;
        }

        /// <summary>
        /// Takes the printer from the service config first and from the local appsettings second;
        /// returns (false, null) when neither has a non-blank name.
        /// </summary>
        private (bool sucesso, string nomeImpressora) ObterImpressoraConfigurada()
        {
            try
            {
                var caminhoConfigServico = @"C:\ZALDELIA\ZaldeLia.Servico\appsettings.Production.crypt.json";

                if (File.Exists(caminhoConfigServico))
                {
                    var json = File.ReadAllText(caminhoConfigServico);
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        var configServico = JsonNode.Parse(json)?.AsObject();
                        var impressora = configServico?["ImpressoraSelecionada"]?.GetValue<string>();
                        if (!string.IsNullOrWhiteSpace(impressora))
                            return (true, impressora);
                    }
                }
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Falha ao ler impressora do appsettings do serviço: " + ex.Message);
            }

            try
            {
                var impressora = _appSettingsRoot?["ImpressoraSelecionada"]?.GetValue<string>();
                if (!string.IsNullOrWhiteSpace(impressora))
                    return (true, impressora);
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Falha ao ler impressora do appsettings local: " + ex.Message);
            }

            return (false, null);
        }

        /// <summary>
        /// Purges every job in the configured printer's queue on a pool thread, and only when the
        /// queue has jobs. All errors are logged and none reach the caller.
        /// </summary>
        public async Task LimparFilaImpressoraConfiguradaAsync()
        {
            try
            {
                var (ok, nome) = ObterImpressoraConfigurada();
                if (!ok || string.IsNullOrWhiteSpace(nome))
                    return;

                await Task.Run(() =>
                {
                    try
                    {
                        // The parameterless PrintServer refers to the local print server.
                        using var server = new PrintServer();
                        using var queue = server.GetPrintQueue(nome);

                        queue.Refresh();

                        if (queue.NumberOfJobs > 0)
                        {
                            queue.Purge();
                            this.RegistrarLogErro($"Fila da impressora '{nome}' foi limpa. Jobs anteriores descartados.");
                        }
                    }
                    catch (PrintQueueException ex)
                    {
                        this.RegistrarLogErro($"Erro ao limpar fila da impressora '{nome}': {ex.Message}");
                    }
                    catch (Exception ex)
                    {
                        this.RegistrarLogErro($"Falha inesperada ao limpar fila da impressora '{nome}': {ex.Message}");
                    }
                });
            }
            catch (Exception ex)
            {
                this.RegistrarLogErro("Erro geral ao executar limpeza de fila de impressora: " + ex.Message);
            }
        }

        /// <summary>
        /// Marks the user logged in, loads the company, opens the main menu, writes a heartbeat and
        /// shows the window only for an interactive login. A failure clears the logged-in flag,
        /// logs and rethrows. The printer purge starts only after success.
        /// </summary>
        public async Task OnLoginBemSucedidoAsync(bool loginInterativo = false)
        {
            this.RegistrarLogErro($"[LOGIN] Pós-login iniciado. Interativo={loginInterativo}");

            try
            {
                _usuarioLogado = true;
                await CarregarEmpresaShellAsync();
                this.RegistrarLogErro("[LOGIN] Empresa carregada.");

                var telaMenu = new ZaldeLia.Gerenciador.Views.TelaMenu(this);
                this.RegistrarLogErro("[LOGIN] TelaMenu criada.");
                AbrirTela(telaMenu, "Inicio", "Painel Principal");
                this.RegistrarLogErro("[LOGIN] Navegação para dashboard concluída.");

                this.GravarHeartbeat();

                if (loginInterativo)
                {
                    this.MostrarJanelaPrincipal();
                }

                this.RegistrarLogErro("[LOGIN] Pós-login concluído.");
            }
            catch (Exception ex)
            {
                _usuarioLogado = false;
                RegistrarErroTecnico("Pós-login", ex);
                throw;
            }

            // Not awaited, so login completes without waiting for the print queue purge.
            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    await this.LimparFilaImpressoraConfiguradaAsync();
                }
                catch (Exception ex)
                {
                    this.RegistrarErroTecnico("Limpeza da fila após login", ex);
                }
            });


        }

        /// <summary>
        /// Resets all eight sidebar buttons to the inactive style, then highlights the one matching
        /// the name. An unknown name leaves all of them inactive.
        /// </summary>
        private void AtualizarMenuAtivo(string menu)
        {
            var inactive = (Style)FindResource("SidebarButton");
            var active = (Style)FindResource("SidebarButtonActive");
            BtnInicio.Style = inactive;
            BtnEmpresa.Style = inactive;
            BtnServico.Style = inactive;
            BtnCaixa.Style = inactive;
            BtnPendentes.Style = inactive;
            BtnPedidos.Style = inactive;
            BtnAtendimento.Style = inactive;
            BtnConfiguracoes.Style = inactive;
            switch (menu)
            {
                case "Inicio": BtnInicio.Style = active; break;
                case "Empresa": BtnEmpresa.Style = active; break;
                case "Servico": BtnServico.Style = active; break;
                case "Caixa": BtnCaixa.Style = active; break;
                case "Pendentes": BtnPendentes.Style = active; break;
                case "Pedidos": BtnPedidos.Style = active; break;
                case "Atendimento": BtnAtendimento.Style = active; break;
                case "Configuracoes": BtnConfiguracoes.Style = active; break;
            }
        }

        private void AbrirTela(System.Windows.Controls.UserControl tela, string menu, string titulo)
        {
            AtualizarMenuAtivo(menu);
            TxtHeaderTitle.Text = titulo;
            NavegarParaTela(tela);
        }

        /// <summary>
        /// Each Abrir call builds a new screen instance, so a screen's state is not kept between
        /// visits.
        /// </summary>
        public void AbrirInicio() => AbrirTela(new ZaldeLia.Gerenciador.Views.TelaMenu(this), "Inicio", "Painel Principal");
        public void AbrirEmpresa() => AbrirTela(new ZaldeLia.Gerenciador.Views.TelaEmpresa(this), "Empresa", "Empresa");
        public void AbrirServico() => AbrirTela(new ZaldeLia.Gerenciador.Views.TelaServico(this), "Servico", "Serviço do Automation");
        public void AbrirCaixa() => AbrirTela(new ZaldeLia.Gerenciador.Views.TelaCaixa(this), "Caixa", "Caixa");
        public void AbrirPendentes() => AbrirTela(new ZaldeLia.Gerenciador.Views.TelaPendenteImpressao(this), "Pendentes", "Pedidos Pendentes");
        public void AbrirPedidos() => AbrirTela(new ZaldeLia.Gerenciador.Views.TelaPedidos(this), "Pedidos", "Pedidos");
        public void AbrirAtendimento() => AbrirTela(new ZaldeLia.Gerenciador.Views.TelaAtendimento(this), "Atendimento", "Dias e Horários de Atendimento");
        public void AbrirConfiguracoes() => AbrirTela(new ZaldeLia.Gerenciador.Views.TelaConfiguracoes(this), "Configuracoes", "Configurações");

        private void BtnInicio_Click(object sender, RoutedEventArgs e) => AbrirInicio();
        private void BtnEmpresa_Click(object sender, RoutedEventArgs e) => AbrirEmpresa();
        private void BtnServico_Click(object sender, RoutedEventArgs e) => AbrirServico();
        private void BtnCaixa_Click(object sender, RoutedEventArgs e) => AbrirCaixa();
        private void BtnPendentes_Click(object sender, RoutedEventArgs e) => AbrirPendentes();
        private void BtnPedidos_Click(object sender, RoutedEventArgs e) => AbrirPedidos();
        private void BtnAtendimento_Click(object sender, RoutedEventArgs e) => AbrirAtendimento();
        private void BtnConfiguracoes_Click(object sender, RoutedEventArgs e) => AbrirConfiguracoes();
        private void BtnNotificacoes_Click(object sender, RoutedEventArgs e) => NotificationsPanel.Focus();
        /// <summary>
        /// Clears only the order cards. The panel rebuild then recalculates unread, so it can show
        /// 1 again for a status problem or pending MMC orders.
        /// </summary>
        private void BtnMarcarLidas_Click(object sender, RoutedEventArgs e)
        {
            _novosPedidosNaoLidos.Clear();
            TxtUnread.Text = "0";
            var health = ObterHealthAutomation();
            AtualizarPainelNotificacoes(_ultimoStatusHealth, health);
            if (MainContent.Content is ZaldeLia.Gerenciador.Views.TelaMenu telaMenu)
                telaMenu.AtualizarHealth(health, _ultimoStatusHealth);
        }
        /// <summary>
        /// Clears the token and login flag and blanks the bearer on the live client. The stored
        /// auto-login credentials stay on disk, so the next start logs in silently again.
        /// </summary>
        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            _usuarioLogado = false;
            _jwtToken = null;

            _apiHttp?.SetBearer("");

            NavegarParaTela(new TelaLogin(this));
        }

        /// <summary>
        /// Rebuilds the service config from scratch. Credentials come from the local settings when
        /// present, otherwise from the existing file, and the company id is encrypted fresh. The
        /// URL and IgnoreCert come from this window, and only the listed settings keys are written,
        /// so any other keys in the old file are dropped. Does nothing without an AES key or with
        /// an id ≤ 0.
        /// </summary>
        public void SalvarConfiguracaoServicoFinal(int idEmpresa)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(_aesKey) || idEmpresa <= 0)
                    return;

                var destino = @"C:\ZALDELIA\ZaldeLia.Servico\appsettings.Production.crypt.json";
                Directory.CreateDirectory(Path.GetDirectoryName(destino)!);

                JsonObject raiz = new JsonObject();

                if (File.Exists(destino))
                {
                    try
                    {
                        var jsonExistente = File.ReadAllText(destino);
                        if (JsonNode.Parse(string.IsNullOrWhiteSpace(jsonExistente) ? "{}" : jsonExistente) is JsonObject objeto)
                            raiz = objeto;
                    }
                    catch
                    {
                        // An unreadable existing file is treated as empty, so only the defaults
                        // below are written.
                        raiz = new JsonObject();
                    }
                }

                var idEncrypted = ZaldeLia.Core.Util.AesSecurity.Encrypt(idEmpresa.ToString(), _aesKey);

                // AutoLoginEncrypted: login/senha vêm de appsettings (Encrypted) quando o Gerenciador já logou; senão mantém o que estava no arquivo do serviço
                var autoLogin = new JsonObject();
                var autoLoginLocal = _appSettingsRoot?["AutoLoginEncrypted"] as JsonObject;
                if (autoLoginLocal != null)
                {
                    autoLogin["Username"] = autoLoginLocal["Username"]?.GetValue<string>() ?? "";
                    autoLogin["Password"] = autoLoginLocal["Password"]?.GetValue<string>() ?? "";
                }
                else if (raiz["AutoLoginEncrypted"] is JsonObject autoLoginExistente)
                {
                    autoLogin["Username"] = autoLoginExistente["Username"]?.GetValue<string>() ?? "";
                    autoLogin["Password"] = autoLoginExistente["Password"]?.GetValue<string>() ?? "";
                }

                autoLogin["IdEmpresa"] = idEncrypted;

                var apiSection = new JsonObject
                {
                    ["BaseUrl"] = _apiBaseUrl,
                    ["IgnoreCert"] = _ignoreCert.ToString()
                };

                var resultado = new JsonObject
                {
                    ["AutoLoginEncrypted"] = autoLogin,
                    ["ZaldeLia.API"] = _apiBaseUrl,
                    ["Api"] = apiSection,
                    ["ImpressaoAtiva"] = raiz.GetValueOrDefault("ImpressaoAtiva", "true"),
                    ["LauncherFlutuanteAtivo"] = raiz.GetValueOrDefault("LauncherFlutuanteAtivo", "true"),
                    ["ImpressoraSelecionada"] = raiz.GetValueOrDefault("ImpressoraSelecionada", "Microsoft Print to PDF"),
                    ["FonteTamanho"] = raiz.GetValueOrDefault("FonteTamanho", "Grande"),
                    ["LarguraBobinaMm"] = raiz.GetValueOrDefault("LarguraBobinaMm", 58),
                    ["IntegracaoMmcAtiva"] = raiz.GetValueOrDefault("IntegracaoMmcAtiva", false)
                };

                var options = new JsonSerializerOptions { WriteIndented = true };
                File.WriteAllText(destino, resultado.ToJsonString(options));
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Erro ao salvar appsettings.Production.crypt.json: " + ex.Message);
            }
        }

        /// <summary>
        /// Atualiza apenas IntegracaoMmcAtiva em appsettings.Production.crypt.json,
        /// preservando todas as outras configurações (BaseUrl, IgnoreCert, etc.)
        /// </summary>
        public bool SalvarIntegracaoMmc(bool ativa)
        {
            try
            {
                var destino = ObterCaminhoConfigServico();
                Directory.CreateDirectory(Path.GetDirectoryName(destino)!);

                JsonObject raiz = new JsonObject();

                if (File.Exists(destino))
                {
                    var jsonExistente = File.ReadAllText(destino);
                    raiz = JsonNode.Parse(jsonExistente)?.AsObject() ?? new JsonObject();
                }

                raiz["IntegracaoMmcAtiva"] = ativa ? "true" : "false";

                var options = new JsonSerializerOptions { WriteIndented = true };
                File.WriteAllText(destino, raiz.ToJsonString(options));

                return true;
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Erro ao salvar IntegracaoMmcAtiva: " + ex.Message);
                return false;
            }
        }

        public string ObterCaminhoConfigServico()
        {
            return @"C:\ZALDELIA\ZaldeLia.Servico\appsettings.Production.crypt.json";
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and can block for up to 15 s per wait. Errors
        /// are logged only.
        /// </summary>
        public void ReiniciarServicoAutomation()
        {
            try
            {
                var service = new ServiceController(ServiceName);
                ReiniciarServico(service);
            }
            catch (Exception ex)
            {
                RegistrarLogErro("Erro ao reiniciar serviço Automation: " + ex.Message);
            }
        }

        /// <summary>
        /// Stops the service only when it is running or start-pending and waits up to 15 s for
        /// Stopped, then starts it and waits up to 15 s for Running. A wait that runs out throws,
        /// and the callers catch it.
        /// </summary>
        private static void ReiniciarServico(ServiceController service)
        {
            if (service.Status == ServiceControllerStatus.Running ||
                service.Status == ServiceControllerStatus.StartPending)
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
            }

            service.Start();
            service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(15));
        }

        /// <summary>
        /// Returns false, with a log entry, if the service fails to reach Running within 15 s.
        /// </summary>
        public Task<bool> IniciarAutomationManualAsync() =>
            ExecutarAcaoServicoAsync("iniciar", service =>
            {
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(15));
            });

        public Task<bool> PararAutomationManualAsync() =>
            ExecutarAcaoServicoAsync("parar", service =>
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
            });

        /// <summary>
        /// After the restart, waits up to 60 seconds for the status the health loop works out to
        /// read Healthy.
        /// </summary>
        public async Task<bool> ReiniciarAutomationManualAsync()
        {
            if (!await ExecutarAcaoServicoAsync("reiniciar", ReiniciarServico))
                return false;

            // Polls every 2 s, about 30 times in all, and runs the health update on the UI thread
            // so _ultimoStatusHealth is current. Example: Healthy on the third poll returns true
            // after about 4 s.
            for (var limite = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < limite; await Task.Delay(2000))
            {
                await Dispatcher.InvokeAsync(AtualizarHealthAutomation);
                if (_ultimoStatusHealth == "Healthy")
                    return true;
            }

            RegistrarLogErro($"Automation reiniciado, mas não ficou saudável em 60 s. Status: {_ultimoStatusHealth}");
            return false;
        }

        /// <summary>
        /// Runs off the UI thread; true once the service reached the awaited state, false on any
        /// error or timeout (logged).
        /// </summary>
        private Task<bool> ExecutarAcaoServicoAsync(string acao, Action<ServiceController> executar) =>
            Task.Run(() =>
            {
                try
                {
                    using var service = new ServiceController(ServiceName);
                    executar(service);
                    return true;
                }
                catch (Exception ex)
                {
                    RegistrarLogErro($"Erro ao {acao} serviço Automation: " + ex.Message);
                    return false;
                }
            });

        /// <summary>
        /// Saved launcher position. Nullable coordinates let a missing value fall back to the
        /// default corner.
        /// </summary>
        private sealed class UiState
        {
            public double? FloatingLeft { get; set; }
            public double? FloatingTop { get; set; }
        }

        /// <summary>
        /// Root of the Automation's events file; its list starts empty so a missing array still
        /// gives a usable object.
        /// </summary>
        private sealed class AutomationEventStateView
        {
            public List<AutomationEventItemView> Eventos { get; set; } = new();
        }

        /// <summary>
        /// One event as the Automation writes it. Only items of type NewOrder that are not consumed
        /// lead to a notification.
        /// </summary>
        private sealed class AutomationEventItemView
        {
            public string Id { get; set; } = "";
            public string Tipo { get; set; } = "";
            public string NumeroPedido { get; set; } = "";
            public string NomeCliente { get; set; }
            public decimal? ValorTotal { get; set; }
            public DateTime DataUtc { get; set; }
            public DateTime DataPedido { get; set; }
            public bool Consumido { get; set; }
        }

        /// <summary>
        /// Ids already notified, trimmed to the last 500 on every save.
        /// </summary>
        private sealed class GerenciadorEventState
        {
            public List<string> EventosExibidos { get; set; } = new();
        }

        /// <summary>
        /// In-memory copy behind each unread order card. The list is cleared by mark-as-read and is
        /// not saved to disk.
        /// </summary>
        private sealed class AutomationEventView
        {
            public string NumeroPedido { get; init; } = "";
            public string NomeCliente { get; init; }
            public decimal? ValorTotal { get; init; }
            public DateTime DataUtc { get; init; }
            public DateTime DataPedido { get; init; }
        }
    }
}
