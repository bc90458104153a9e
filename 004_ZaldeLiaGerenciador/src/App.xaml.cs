/*
 * Keeps the WPF app to one instance per machine and starts it. A named global mutex decides
 * whether this process is first. A later launch signals a named event so the running instance
 * shows its main window, and then the later launch exits. The first instance waits on that event
 * in a background loop and hands each signal to the UI thread. It then sets process-wide network
 * options, hooks global exception handlers that append to a log file, sets the PDF library
 * license, and creates and shows the main window.
 */
using QuestPDF.Infrastructure;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Net;

namespace ZaldeLia.Gerenciador
{
    public partial class App : Application
    {
        private System.Threading.Mutex? _singleInstanceMutex;
        private System.Threading.EventWaitHandle? _showEvent;
        /// <summary>
        /// Set by a case-insensitive "--hidden" argument. A duplicate launched this way exits
        /// without signaling the running instance.
        /// </summary>
        internal bool IniciarOculto { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            IniciarOculto = e.Args.Any(x => string.Equals(x, "--hidden", StringComparison.OrdinalIgnoreCase));
            // criadoAgora is false when another process already created this mutex.
            _singleInstanceMutex = new System.Threading.Mutex(true, @"Global\ZaldeLia.Gerenciador.SingleInstance", out bool criadoAgora);

            if (!criadoAgora)
            {
                if (!IniciarOculto)
                {
                    try
                    {
                        // OpenExisting throws if the first instance has not created the event yet.
                        // The empty catch then lets this copy simply shut down.
                        using var handle = System.Threading.EventWaitHandle.OpenExisting(@"Global\ZaldeLia.Gerenciador.Show");
                        handle.Set();
                    }
                    catch
                    {
                        // Se não houver listener disponível, apenas encerra esta instância duplicada.
                    }
                }

                Shutdown();
                return;
            }

            // AutoReset means each Set wakes the waiting loop once and then resets, so each later
            // launch triggers one show.
            _showEvent = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset, @"Global\ZaldeLia.Gerenciador.Show");

            _ = System.Threading.Tasks.Task.Run(() =>
            {
                while (true)
                {
                    try
                    {
                        _showEvent!.WaitOne();
                        // WaitOne blocks a thread-pool thread, so the window call is marshaled to
                        // the UI thread. If MainWindow is null or of another type, nothing
                        // happens.
                        Dispatcher.Invoke(() => (MainWindow as MainWindow)?.MostrarJanelaPrincipal());
                    }
                    catch
                    {
                        // Any exception ends the loop for good, and later launches no longer bring
                        // the window forward.
                        break;
                    }
                }
            });

            try
            {
                // Any failure while setting these options is ignored, so startup continues.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.Expect100Continue = false;
            }
            catch
            {
            }

            AppDomain.CurrentDomain.UnhandledException += (_, args) =>
            {
                // ExceptionObject is not always an Exception, in which case ex is null.
                var ex = args.ExceptionObject as Exception;
                RegistrarLogGlobal(ex);
            };

            DispatcherUnhandledException += (_, args) =>
            {
                RegistrarLogGlobal(args.Exception);
                MessageBox.Show(
                    args.Exception is System.Windows.Markup.XamlParseException ||
                    args.Exception.InnerException is System.Windows.Markup.XamlParseException
                        ? "Não foi possível carregar a interface do ZaldeLia Gerenciador. Consulte o log ou entre em contato com o suporte."
                        : "Erro inesperado no Gerenciador. Verifique o log em C:\\ZALDELIA\\Log.",
                    "Erro",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                // Marking the exception handled keeps the app running after the message is shown.
                args.Handled = true;
            };

            QuestPDF.Settings.License = LicenseType.Community;
            MainWindow = new MainWindow();
            MainWindow.Show();
            base.OnStartup(e);
        }

        private void RegistrarLogGlobal(Exception? ex)
        {
            try
            {
                var pasta = @"C:\ZALDELIA\Log";
                Directory.CreateDirectory(pasta);
                var caminho = Path.Combine(pasta, "ZaldeLia.Gerenciador.log");
                // XAML parse errors are labeled separately, whether thrown directly or wrapped as
                // the inner exception. A null ex writes an empty body under the header.
                var tipo = ex is System.Windows.Markup.XamlParseException || ex?.InnerException is System.Windows.Markup.XamlParseException
                    ? "ERRO GLOBAL DE INTERFACE/XAML"
                    : "ERRO GLOBAL";
                var texto = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {tipo}:{Environment.NewLine}{ex}{Environment.NewLine}";
                File.AppendAllText(caminho, texto);
            }
            catch
            {
                // Último recurso: não pode impedir o carregamento da tela.
            }
        }

    }
}
