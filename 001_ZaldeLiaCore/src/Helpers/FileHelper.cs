using Microsoft.AspNetCore.Http;

namespace ZaldeLia.Core.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Deletes the old file (a path relative to the web root) when one is given, then saves the
        /// upload, if any, as {pasta}/{nome} under the web root and returns that relative path. With
        /// no upload it only deletes and returns null. A blank name gets a new unique one.
        /// </summary>
        public static async Task<string?> SaveFileAsync(IFormFile? arquivo, string webRootPath, string pasta, string? nomeArquivo, string? caminhoAntigo)
        {
            if (!string.IsNullOrWhiteSpace(caminhoAntigo))
            {
                var antigo = Path.Combine(webRootPath, caminhoAntigo.TrimStart('/', '\\'));
                if (File.Exists(antigo)) File.Delete(antigo);
            }

            if (arquivo == null || arquivo.Length == 0) return null;

            var nome = string.IsNullOrWhiteSpace(nomeArquivo)
                ? $"{Guid.NewGuid():N}{Path.GetExtension(arquivo.FileName)}"
                : nomeArquivo;
            var dir = Path.Combine(webRootPath, pasta);
            Directory.CreateDirectory(dir);

            await using var fs = new FileStream(Path.Combine(dir, nome), FileMode.Create);
            await arquivo.CopyToAsync(fs);
            return $"/{pasta}/{nome}";
        }
    }
}
