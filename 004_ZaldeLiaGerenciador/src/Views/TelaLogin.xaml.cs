/*
 * Login screen that sizes itself to the window, submits credentials through the main window's API
 * client and, on success, hands the session to the main window. Width picks one of three layout
 * bands, and height below 800 tightens the margins. Both are applied on load and on every resize.
 * A successful login then stores the JWT, saves or clears auto-login credentials, sets the company
 * id and saves the service configuration, in that order, before calling OnLoginBemSucedidoAsync. A
 * separate button writes a machine-level environment variable with the key returned by AESUtil.
 */
namespace ZaldeLia.Gerenciador.Views
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using ZaldeLia.Core.Util;
    using ZaldeLia.Gerenciador.Helpers;

    public partial class TelaLogin : UserControl
    {
        /// <summary>
        /// Unlike TelaEmpresa, this constructor does not null-check the main window.
        /// </summary>
        private readonly MainWindow _main;

        public TelaLogin(MainWindow main)
        {
            InitializeComponent();
            _main = main;
        }

        /// <summary>
        /// Uses the measured size at load time, because no SizeChanged value is available yet, then
        /// puts the cursor in the username box.
        /// </summary>
        private void TelaLogin_Loaded(object sender, RoutedEventArgs e)
        {
            AplicarLayoutResponsivo(ActualWidth, ActualHeight);
            TxtUsername.Focus();
        }

        private void TelaLogin_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AplicarLayoutResponsivo(e.NewSize.Width, e.NewSize.Height);
        }

        /// <summary>
        /// Three width bands: 1600 and above gives equal columns, 1400 to 1599 gives 0.47/0.53 and
        /// below 1400 gives 0.43/0.57. For example, a width of 1500 picks the middle band, with a
        /// 460x300 logo area, a 420-wide login panel and a 29pt title.
        /// </summary>
        private void AplicarLayoutResponsivo(double largura, double altura)
        {
            if (largura >= 1600d)
            {
                ColMarketing.Width = new GridLength(1, GridUnitType.Star);
                ColLogin.Width = new GridLength(1, GridUnitType.Star);

                BrandLogoContainer.Width = 540;
                BrandLogoContainer.Height = 340;

                ImgLogoZaldeLia.Width = 430;

                ShapeLogo1.Width = ShapeLogo1.Height = 260;
                ShapeLogo2.Width = 185;
                ShapeLogo2.Height = 225;
                ShapeLogo3.Width = ShapeLogo3.Height = 115;

                LoginContainer.Width = 450;

                TxtTituloLogin.FontSize = 32;
                TxtDescricaoMarketing.FontSize = 15;

                PainelMarketing.Padding = new Thickness(70, 40, 70, 35);
            }
            else if (largura >= 1400d)
            {
                ColMarketing.Width = new GridLength(0.47, GridUnitType.Star);
                ColLogin.Width = new GridLength(0.53, GridUnitType.Star);

                BrandLogoContainer.Width = 460;
                BrandLogoContainer.Height = 300;

                ImgLogoZaldeLia.Width = 360;

                ShapeLogo1.Width = ShapeLogo1.Height = 220;
                ShapeLogo2.Width = 160;
                ShapeLogo2.Height = 195;
                ShapeLogo3.Width = ShapeLogo3.Height = 95;

                LoginContainer.Width = 420;

                TxtTituloLogin.FontSize = 29;
                TxtDescricaoMarketing.FontSize = 14;

                PainelMarketing.Padding = new Thickness(48, 34, 48, 30);
            }
            else
            {
                ColMarketing.Width = new GridLength(0.43, GridUnitType.Star);
                ColLogin.Width = new GridLength(0.57, GridUnitType.Star);

                BrandLogoContainer.Width = 370;
                BrandLogoContainer.Height = 245;

                ImgLogoZaldeLia.Width = 285;

                ShapeLogo1.Width = ShapeLogo1.Height = 180;
                ShapeLogo2.Width = 130;
                ShapeLogo2.Height = 155;
                ShapeLogo3.Width = ShapeLogo3.Height = 80;

                LoginContainer.Width = 365;

                TxtTituloLogin.FontSize = 26;
                TxtDescricaoMarketing.FontSize = 13;

                PainelMarketing.Padding = new Thickness(32, 25, 32, 24);
            }

            // A height of 0 (not yet measured) is not treated as compact. For example, a height of
            // 768 is compact and gets 10-unit top and bottom margins.
            bool notebookCompacto = altura > 0 && altura < 800;

            MarketingCentro.Margin =
                notebookCompacto
                ? new Thickness(0, 10, 0, 10)
                : new Thickness(0);

            LoginContainer.Margin =
                notebookCompacto
                ? new Thickness(0, 10, 0, 10)
                : new Thickness(0);

            // Uses the same 1400 threshold as the smallest band, so narrow windows get 44-high
            // inputs and a 46-high button, and the others get 48 and 50.
            bool notebookLargura =
                largura < 1400;

            TxtUsername.Height =
                notebookLargura ? 44 : 48;

            TxtPassword.Height =
                notebookLargura ? 44 : 48;

            BtnLogin.Height =
                notebookLargura ? 46 : 50;
        }

        private void Input_GotKeyboardFocus(
            object sender,
            KeyboardFocusChangedEventArgs e)
        {
            // FindResource throws if PrimaryBrush cannot be resolved from this control's resource
            // lookup.
            if (sender is Control ctrl)
                ctrl.BorderBrush =
                    (Brush)FindResource("PrimaryBrush");
        }

        private void Input_LostKeyboardFocus(
            object sender,
            KeyboardFocusChangedEventArgs e)
        {
            // Restores a fixed RGB border brush, creating a new brush on each focus loss.
            if (sender is Control ctrl)
                ctrl.BorderBrush =
                    new SolidColorBrush(
                        Color.FromRgb(208, 213, 221));
        }

        private void Input_KeyDown(
            object sender,
            KeyEventArgs e)
        {
            // Enter is ignored while the button is disabled during a request, which stops double
            // submission. Marking the event handled keeps the key from being processed further.
            if (e.Key == Key.Enter &&
                BtnLogin.IsEnabled)
            {
                e.Handled = true;

                BtnLogin_Click(
                    BtnLogin,
                    new RoutedEventArgs());
            }
        }

        private async void BtnLogin_Click(
            object sender,
            RoutedEventArgs e)
        {
            // Both values are trimmed before the empty check, so a password made only of spaces
            // counts as empty. Surrounding spaces are also removed from the password that is sent
            // and saved.
            string login =
                TxtUsername.Text?.Trim();

            string senha =
                TxtPassword.Password?.Trim();

            if (string.IsNullOrEmpty(login)
                || string.IsNullOrEmpty(senha))
            {
                MessageBox.Show(
                    "Informe usuário e senha.",
                    "Atenção",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                return;
            }

            try
            {
                // Locks the inputs for the request. The finally block below unlocks them on every
                // outcome, including a successful handoff.
                BtnLogin.IsEnabled = false;
                TxtUsername.IsEnabled = false;
                TxtPassword.IsEnabled = false;
                BtnLogin.Content = "Entrando...";

                var api =
                    _main.GetApi();

                // RegistrarErroTecnico is called with a null exception here as a progress trace,
                // not as an error.
                _main.RegistrarErroTecnico(
                    "Login",
                    null,
                    "Enviando autenticação.");

                var resp =
                    await api.LoginBasicAsync(
                        login,
                        senha);

                _main.RegistrarErroTecnico(
                    "Login",
                    null,
                    $"Resposta recebida. " +
                    $"Success={resp.Success}, " +
                    $"Empresa={resp.Data?.Empresa}");

                // Failure flag, missing data or a blank token becomes an InvalidOperationException
                // carrying the API error or a default text. It is not a connectivity failure, so
                // it lands in the general catch.
                if (!resp.Success
                    || resp.Data == null
                    || string.IsNullOrWhiteSpace(
                        resp.Data.Token))
                {
                    throw new InvalidOperationException(
                        resp.Error
                        ?? "Falha ao autenticar na API.");
                }

                string jwt = resp.Data.Token;
                int id = resp.Data.Empresa;

                // The token is set before the credentials, company id and configuration are saved,
                // and before the post-login handoff runs.
                _main.DefinirJwtToken(jwt);

                _main.RegistrarErroTecnico(
                    "Login",
                    null,
                    $"JWT definido. Empresa={id}");

                // When checked, saves login, password and company id. When unchecked, clears any
                // credentials saved before.
                if (ChkManterAcesso.IsChecked == true)
                {
                    _main.SaveAutoLoginCredentials(
                        login,
                        senha,
                        id);
                }
                else
                {
                    _main.LimparAutoLoginCredentials();
                }

                _main.DefinirIdEmpresa(id);

                _main.SalvarConfiguracaoServicoFinal(id);

                _main.RegistrarErroTecnico(
                    "Login",
                    null,
                    "Executando OnLoginBemSucedidoAsync.");

                await _main.OnLoginBemSucedidoAsync(true);
            }
            catch (Exception ex)
                when (EhFalhaDeConectividade(ex))
            {
                // Failures that EhFalhaDeConectividade accepts show a warning titled "Sem
                // conexão", and all other exceptions fall to the error dialog below.
                _main.RegistrarErroTecnico(
                    "Login",
                    ex);

                MessageBox.Show(
                    GerenciadorErrorHelper.MensagemOperador(
                        default(HttpStatusCode),
                        null,
                        ex),
                    "Sem conexão",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
            catch (Exception ex)
            {
                _main.RegistrarErroTecnico(
                    "Login",
                    ex);

                MessageBox.Show(
                    GerenciadorErrorHelper.MensagemOperador(
                        default(HttpStatusCode),
                        null,
                        ex),
                    "Erro",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            finally
            {
                // Runs even after OnLoginBemSucedidoAsync succeeds, restoring the button text
                // "Entrar".
                BtnLogin.IsEnabled = true;
                TxtUsername.IsEnabled = true;
                TxtPassword.IsEnabled = true;
                BtnLogin.Content = "Entrar";
            }
        }

        /// <summary>
        /// A TaskCanceledException, such as an HttpClient timeout, always counts. An
        /// HttpRequestException counts only when a SocketException appears in its inner chain, so
        /// an HttpRequestException with no socket cause returns false.
        /// </summary>
        private static bool EhFalhaDeConectividade(Exception ex)
        {
            return ex is TaskCanceledException
                || (ex is HttpRequestException
                    && ContemSocketException(ex));
        }

        private static bool ContemSocketException(Exception ex)
        {
            // Follows only the InnerException links, starting with ex itself. It does not look
            // into the InnerExceptions collection of an AggregateException.
            Exception? atual = ex;

            while (atual != null)
            {
                if (atual is SocketException)
                    return true;

                atual = atual.InnerException;
            }

            return false;
        }

        private void BtnInstalarDependencias_Click(
            object sender,
            RoutedEventArgs e)
        {
            try
            {
                // Reads the machine-level variable and compares it with AESUtil's value. A
                // non-blank exact match ends with an information message and writes nothing.
                string chaveAtual =
                    Environment.GetEnvironmentVariable(
                        "CHAVE_AES_ZALDELIA",
                        EnvironmentVariableTarget.Machine);

                string chaveEsperada =
                    AESUtil.ObterChaveAesSegura();

                if (!string.IsNullOrWhiteSpace(
                        chaveAtual)
                    && chaveAtual == chaveEsperada)
                {
                    MessageBox.Show(
                        "A dependência necessária já está instalada corretamente.",
                        "Nenhuma ação necessária",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);

                    return;
                }

                // Writing at machine level normally requires elevated rights. Any failure, such as
                // missing permission, goes to the catch block.
                Environment.SetEnvironmentVariable(
                    "CHAVE_AES_ZALDELIA",
                    chaveEsperada,
                    EnvironmentVariableTarget.Machine);

                MessageBox.Show(
                    "Dependências configuradas com sucesso.",
                    "Instalação concluída",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // Logs the full exception but shows the operator only a fixed message.
                _main.RegistrarErroTecnico(
                    "Instalação de dependências",
                    ex);

                MessageBox.Show(
                    "Não foi possível instalar as dependências desta máquina.",
                    "Erro",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }
}
