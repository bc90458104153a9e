using System;
using System.IO;
using QuestPDF.Drawing;

namespace ZaldeLia.Core.Helpers.Comprovante;

/// <summary>
/// Registers receipt fonts with QuestPDF once per process; the flag is not synchronized, so
/// concurrent first calls may register twice.
/// </summary>
public static class ReceiptFonts
{
    private static bool _registered;

    public static void EnsureRegistered()
    {
        // Set even when no folder is found, so a missing fonts folder is never searched again.
        if (_registered) return;

        // Resolver a pasta de fontes de forma robusta:
        // 1) bin/.../wwwroot/assets/fonts (modo publish/iis)
        // 2) bin/.../assets/fonts (em vários projetos vai assim)
        // 3) raiz do projeto (dev) via CurrentDirectory
        var baseDir = AppContext.BaseDirectory;

        // Order matters: the first existing folder wins, and only that one is scanned.
        var candidates = new[]
        {
            Path.Combine(baseDir, "wwwroot", "assets", "fonts"),
            Path.Combine(baseDir, "assets", "fonts"),
            Path.Combine(baseDir, "Assets", "Fonts"),

            Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "assets", "fonts"),
            Path.Combine(Directory.GetCurrentDirectory(), "assets", "fonts"),
            Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Fonts")
        };

        string? fontsDir = null;
        foreach (var c in candidates)
        {
            if (Directory.Exists(c))
            {
                fontsDir = c;
                break;
            }
        }

        // Se não achar a pasta, não quebra o app: o receipt pode cair em fontes default do PDF.
        if (fontsDir == null)
        {
            // Missing fonts are not an error; PDFs then fall back to QuestPDF defaults.
            _registered = true;
            return;
        }

        // Registra as famílias usadas no template/page (Arial, Consolas, etc)
        // Ajuste os nomes conforme os .ttf que você jogar em assets/fonts
        RegisterIfExists(fontsDir, "Arial.ttf");
        // Both casings are tried because file lookups can be case-sensitive outside Windows.
        RegisterIfExists(fontsDir, "Arial.TTF");
        RegisterIfExists(fontsDir, "Consolas.ttf");
        RegisterIfExists(fontsDir, "Consolas.TTF");
        RegisterIfExists(fontsDir, "DejaVuSansMono.ttf");
        RegisterIfExists(fontsDir, "DejaVuSansMono-Bold.ttf");
        RegisterIfExists(fontsDir, "Poppins-Regular.ttf");

        // Se você tiver Times.ttf no diretório, registre também (opcional)
        RegisterIfExists(fontsDir, "Time.ttf");

        _registered = true;
    }

    private static void RegisterIfExists(string dir, string file)
    {
        var path = Path.Combine(dir, file);
        if (!File.Exists(path)) return;

        // The stream is handed to QuestPDF and not disposed here.
        FontManager.RegisterFont(File.OpenRead(path));
    }
}
