// Stand-in for QuestPDF (not served here): FontManager.RegisterFont, and the PdfSharpCore font resolver
// that serves registered fonts first and otherwise maps monospaced families (Consolas, Courier New, …)
// to an installed monospaced face, serif families to a serif face and every other family to a sans face,
// so receipts drawn in a monospaced family stay monospaced.
using PdfSharpCore.Fonts;

namespace QuestPDF.Drawing
{
    public static class FontManager
    {
        /// <summary>Registers a TrueType font under the family and style named inside the file.</summary>
        public static void RegisterFont(Stream stream)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            ReceiptFontResolver.Register(copy.ToArray());
        }
    }

    internal sealed class ReceiptFontResolver : IFontResolver
    {
        private const string RegisteredPrefix = "registered:";
        private const string FilePrefix = "file:";

        private static readonly ReceiptFontResolver Instance = new();
        private static readonly object Gate = new();

        // Faces of one family in the order regular, bold, italic, bold italic (index: bold + 2 × italic).
        private sealed record Face(string Family, string[] Files);

        private static readonly Face[] MonoFaces =
        {
            new("DejaVu Sans Mono", new[] { "DejaVuSansMono.ttf", "DejaVuSansMono-Bold.ttf", "DejaVuSansMono-Oblique.ttf", "DejaVuSansMono-BoldOblique.ttf" }),
            new("Liberation Mono", new[] { "LiberationMono-Regular.ttf", "LiberationMono-Bold.ttf", "LiberationMono-Italic.ttf", "LiberationMono-BoldItalic.ttf" }),
            new("Consolas", new[] { "consola.ttf", "consolab.ttf", "consolai.ttf", "consolaz.ttf" }),
            new("Courier New", new[] { "cour.ttf", "courbd.ttf", "couri.ttf", "courbi.ttf" }),
        };

        private static readonly Face[] SerifFaces =
        {
            new("DejaVu Serif", new[] { "DejaVuSerif.ttf", "DejaVuSerif-Bold.ttf", "DejaVuSerif-Italic.ttf", "DejaVuSerif-BoldItalic.ttf" }),
            new("Liberation Serif", new[] { "LiberationSerif-Regular.ttf", "LiberationSerif-Bold.ttf", "LiberationSerif-Italic.ttf", "LiberationSerif-BoldItalic.ttf" }),
            new("Times New Roman", new[] { "times.ttf", "timesbd.ttf", "timesi.ttf", "timesbi.ttf" }),
        };

        private static readonly Face[] SansFaces =
        {
            new("DejaVu Sans", new[] { "DejaVuSans.ttf", "DejaVuSans-Bold.ttf", "DejaVuSans-Oblique.ttf", "DejaVuSans-BoldOblique.ttf" }),
            new("Liberation Sans", new[] { "LiberationSans-Regular.ttf", "LiberationSans-Bold.ttf", "LiberationSans-Italic.ttf", "LiberationSans-BoldItalic.ttf" }),
            new("Arial", new[] { "arial.ttf", "arialbd.ttf", "ariali.ttf", "arialbi.ttf" }),
        };

        private static readonly HashSet<string> MonoFamilies = new(StringComparer.OrdinalIgnoreCase)
        {
            "DejaVu Sans Mono", "Liberation Mono", "Consolas", "Courier New", "Courier", "Lucida Console", "monospace",
        };

        private static readonly HashSet<string> SerifFamilies = new(StringComparer.OrdinalIgnoreCase)
        {
            "DejaVu Serif", "Liberation Serif", "Times New Roman", "Times", "serif",
        };

        // family → style index → font bytes
        private static readonly Dictionary<string, Dictionary<int, byte[]>> Registered = new(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, byte[]> FileCache = new(StringComparer.Ordinal);
        private static Dictionary<string, string>? _installedFiles;
        private static PdfSharpCore.Utils.FontResolver? _platformResolver;

        public string DefaultFontName => "DejaVu Sans";

        /// <summary>
        /// Makes this resolver PdfSharpCore's font resolver for the process. PdfSharpCore refuses the change
        /// once the process has drawn text with another resolver; the PDF is then drawn with that one.
        /// </summary>
        public static void Install()
        {
            lock (Gate)
            {
                if (ReferenceEquals(GlobalFontSettings.FontResolver, Instance)) return;
                try
                {
                    GlobalFontSettings.FontResolver = Instance;
                }
                catch (InvalidOperationException)
                {
                    // Already used with PdfSharpCore's own resolver: keep it.
                }
            }
        }

        public static void Register(byte[] data)
        {
            var description = SixLabors.Fonts.FontDescription.LoadDescription(new MemoryStream(data));
            int index = description.Style switch
            {
                SixLabors.Fonts.FontStyle.Bold => 1,
                SixLabors.Fonts.FontStyle.Italic => 2,
                SixLabors.Fonts.FontStyle.BoldItalic => 3,
                _ => 0,
            };

            lock (Gate)
            {
                if (!Registered.TryGetValue(description.FontFamilyInvariantCulture, out var styles))
                    Registered[description.FontFamilyInvariantCulture] = styles = new();
                styles[index] = data;
            }
            Install();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            lock (Gate)
            {
                int wanted = (isBold ? 1 : 0) + (isItalic ? 2 : 0);

                if (Registered.TryGetValue(familyName, out var styles))
                {
                    int have = BestStyle(wanted, styles.ContainsKey);
                    if (have >= 0)
                        return Info($"{RegisteredPrefix}{familyName}|{have}", wanted, have);
                }

                var group = MonoFamilies.Contains(familyName) ? MonoFaces
                    : SerifFamilies.Contains(familyName) ? SerifFaces
                    : SansFaces;

                var found = FindInstalled(familyName, group, wanted) ?? FindInstalled(familyName, SansFaces, wanted);
                if (found != null) return found;

                // No known face is installed: leave the choice to PdfSharpCore's own platform resolver.
                _platformResolver ??= new PdfSharpCore.Utils.FontResolver();
                return _platformResolver.ResolveTypeface(familyName, isBold, isItalic);
            }
        }

        public byte[] GetFont(string faceName)
        {
            lock (Gate)
            {
                if (faceName.StartsWith(RegisteredPrefix, StringComparison.Ordinal))
                {
                    var rest = faceName[RegisteredPrefix.Length..];
                    int bar = rest.LastIndexOf('|');
                    return Registered[rest[..bar]][int.Parse(rest[(bar + 1)..])];
                }

                if (faceName.StartsWith(FilePrefix, StringComparison.Ordinal))
                {
                    var path = faceName[FilePrefix.Length..];
                    if (!FileCache.TryGetValue(path, out var bytes))
                        FileCache[path] = bytes = File.ReadAllBytes(path);
                    return bytes;
                }

                _platformResolver ??= new PdfSharpCore.Utils.FontResolver();
                return _platformResolver.GetFont(faceName);
            }
        }

        private static FontResolverInfo? FindInstalled(string familyName, Face[] group, int wanted)
        {
            var files = InstalledFiles();
            var ordered = group.Where(f => f.Family.Equals(familyName, StringComparison.OrdinalIgnoreCase))
                .Concat(group);

            foreach (var face in ordered)
            {
                int have = BestStyle(wanted, i => files.ContainsKey(face.Files[i]));
                if (have >= 0)
                    return Info(FilePrefix + files[face.Files[have]], wanted, have);
            }
            return null;
        }

        /// <summary>The wanted style if present, else the nearest one present (bold, italic, regular); -1 if none.</summary>
        private static int BestStyle(int wanted, Func<int, bool> present)
        {
            foreach (int candidate in new[] { wanted, wanted & 1, wanted & 2, 0 })
            {
                if (present(candidate)) return candidate;
            }
            return -1;
        }

        /// <summary>Whatever the chosen face lacks of the wanted style is simulated.</summary>
        private static FontResolverInfo Info(string faceName, int wanted, int have)
            => new(faceName, (wanted & 1) != 0 && (have & 1) == 0, (wanted & 2) != 0 && (have & 2) == 0);

        /// <summary>TrueType files in the usual font folders of Windows, Linux and macOS, by file name.</summary>
        private static Dictionary<string, string> InstalledFiles()
        {
            if (_installedFiles != null) return _installedFiles;

            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            var folders = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Windows", "Fonts"),
                "/usr/share/fonts",
                "/usr/local/share/fonts",
                Path.Combine(home, ".fonts"),
                Path.Combine(home, ".local", "share", "fonts"),
                "/Library/Fonts",
                "/System/Library/Fonts",
                Path.Combine(home, "Library", "Fonts"),
            };

            var options = new EnumerationOptions
            {
                RecurseSubdirectories = true,
                IgnoreInaccessible = true,
                MatchCasing = MatchCasing.CaseInsensitive,
            };

            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) continue;
                foreach (var file in Directory.EnumerateFiles(folder, "*.ttf", options))
                    result.TryAdd(Path.GetFileName(file), file);
            }
            return _installedFiles = result;
        }
    }
}
