/*
 * Builds JavaScript snippets as C# strings for a browser page that uses SweetAlert2 (Swal),
 * Bootstrap modals, jQuery and JsBarcode. Each static method is independent and shares no state:
 * it takes element ids or request DTOs and returns script text to run in the page. Titles,
 * messages and SKUs are JavaScript-escaped before being placed inside single-quoted literals.
 * Several snippets are wrapped in braces so their const declarations stay block-scoped and don't
 * clash when more than one snippet runs in the same scope.
 */
using ZaldeLia.Core.DTOs;
using System.Text.Encodings.Web;
using System.Web;

namespace ZaldeLia.Core.Helpers;

public static class WebScripts
{
    /// <summary>
    /// With ReabrirModal set and a non-empty NomeModal, the script hides the open Bootstrap modal,
    /// shows the alert, and builds and shows the modal again only once the user confirms. Otherwise
    /// it shows just the alert. Both variants disable outside clicks and Escape, so the alert is
    /// closed through its button.
    /// </summary>
    public static string DispararSweetAlertReabrirModal(DispararSweetAlertReabrirModalRequestDTO objRequest)
    {
        var mensagem = JavaScriptEncoder.Default.Encode(objRequest.Mensagem ?? "");
        var titulo = JavaScriptEncoder.Default.Encode(objRequest.Titulo ?? "");
        // A null or empty type falls back to the "info" icon.
        var tipo = string.IsNullOrEmpty(objRequest.Tipo) ? "info" : objRequest.Tipo;

        if (objRequest.ReabrirModal && !string.IsNullOrEmpty(objRequest.NomeModal))
        {
            return $@"
            {{
            const modalEl = document.getElementById('{objRequest.NomeModal}');
            const modalInstance = bootstrap.Modal.getInstance(modalEl);
            if (modalInstance) {{
                modalInstance.hide();
            }}

            Swal.fire({{
                title: '{titulo}',
                text: '{mensagem}',
                icon: '{tipo}',
                allowOutsideClick: false,
                allowEscapeKey: false,
                confirmButtonColor: '#ca3a2d'
            }}).then((result) => {{
                if (result.isConfirmed) {{
                    const modal = new bootstrap.Modal(modalEl);
                    modal.show();
                }}
            }});
            }}";
        }

        return $@"
        Swal.fire({{
            title: '{titulo}',
            text: '{mensagem}',
            icon: '{tipo}',
            allowOutsideClick: false,
            allowEscapeKey: false,
            confirmButtonColor: '#ca3a2d'
        }});";
    }

    /// <summary>
    /// Builds a two-button confirmation alert. The message goes to the html option, and the JS
    /// parser undoes the escapes inside the literal, so any tags in the message are rendered as
    /// HTML.
    /// </summary>
    public static string DispararSweetAlertConfirmacao(DispararSweetAlertConfirmacaoRequestDTO objRequest)
    {
        var mensagem = JavaScriptEncoder.Default.Encode(objRequest.Mensagem ?? "");
        var titulo = JavaScriptEncoder.Default.Encode(objRequest.Titulo ?? "");
        // Defaults to the "warning" icon when no type is given.
        var tipo = string.IsNullOrEmpty(objRequest.Tipo) ? "warning" : objRequest.Tipo;
        var acaoConfirmar = objRequest.FuncaoConfirmar;

        // Alterar only changes the confirm label, "alterar" versus "excluir".
        var botaoConfirmarTexto = objRequest.Alterar ? "Sim, alterar!" : "Sim, excluir!";
        var corConfirmar = "#ca3a2d";

        // A FuncaoConfirmar of "salvar" produces "salvar();", a global call with no arguments.
        // When it is blank, confirming instead clicks the element whose id is IdButton.
        var postbackAction = !string.IsNullOrWhiteSpace(acaoConfirmar)
                                ? acaoConfirmar + "();"
                                : "document.getElementById('" + objRequest.IdButton + "').click();";

        return $@"
        Swal.fire({{
            title: '{titulo}',
            html: '{mensagem}',
            icon: '{tipo}',
            showCancelButton: true,
            confirmButtonText: '{botaoConfirmarTexto}',
            cancelButtonText: 'Cancelar',
            confirmButtonColor: '{corConfirmar}',
            cancelButtonColor: '#8592a3'
        }}).then((result) => {{
            if (result.isConfirmed) {{
                {postbackAction}
            }}
        }});";
    }

    /// <summary>
    /// Adds the 'fade' class if it is missing so Bootstrap animates the opening, then creates a new
    /// Modal for the element and shows it.
    /// </summary>
    public static string AbrirModal(string nomeModal)
    {
        return @"
                {
                const modalEl = document.getElementById('" + nomeModal + @"');
                if (!modalEl.classList.contains('fade')) {
                    modalEl.classList.add('fade');
                }
                const modal = new bootstrap.Modal(modalEl);
                modal.show();
                }";
    }

    /// <summary>
    /// getInstance returns null when no Modal was created for the element, so the guard skips
    /// hiding in that case.
    /// </summary>
    public static string FecharModal(string nomeModal)
    {
        return @"
                {
                const modalEl = document.getElementById('" + nomeModal + @"');
                const modal = bootstrap.Modal.getInstance(modalEl);
                if (modal) {
                    modal.hide();
                }
                }";
    }

    /// <summary>
    /// Calling it with ("dados", true, 300, 200) gives "$('#dados').slideDown(300);". With exibir
    /// false it slides up over tempoFechar milliseconds instead.
    /// </summary>
    public static string AbrirFecharDivDadosAdicionais(string idDiv, bool exibir, int tempoAbrir, int tempoFechar)
    {
        if (!exibir)
        {
            return $@"$('#{idDiv}').slideUp({tempoFechar});";
        }
        return $@"$('#{idDiv}').slideDown({tempoAbrir});";
    }

    /// <summary>
    /// At a viewport width of 768 or less the SKU is shown as plain text in skuTexto; wider screens
    /// render it as a CODE128 barcode in codigoDeBarras. Both fixed ids must exist in the page.
    /// </summary>
    public static string GerarCodigoDeBarras(string sku)
    {
        var sanitizedSku = JavaScriptEncoder.Default.Encode(sku ?? "");
        return $@"
                {{
                const isMobile = window.innerWidth <= 768;
                if (isMobile) {{
                    document.getElementById('codigoDeBarras').style.display = 'none';
                    document.getElementById('skuTexto').style.display = 'inline';
                    document.getElementById('skuTexto').textContent = '{sanitizedSku}';
                }} else {{
                    document.getElementById('codigoDeBarras').style.display = 'inline';
                    document.getElementById('skuTexto').style.display = 'none';
                    JsBarcode('#codigoDeBarras', '{sanitizedSku}', {{
                        format: 'CODE128',
                        displayValue: true,
                        width: 2,
                        height: 100,
                        margin: 10,
                        lineColor: '#000000',
                        background: '#ffffff',
                        textAlign: 'center',
                        textPosition: 'bottom'
                    }});
                }}
                }}";
    }

    /// <summary>
    /// Clears the chosen file and resets the preview to the placeholder image, hidden with d-none.
    /// The null checks let the script run when either element is absent.
    /// </summary>
    public static string LimparCamposModalFoto(string idClientFoto, string idIMG)
    {
        return $@"
                {{
                const fileInput = document.getElementById('{idClientFoto}');
                const previewImage = document.getElementById('{idIMG}');
                if (fileInput) {{
                    fileInput.value = '';
                }}
                if (previewImage) {{
                    previewImage.src = 'theme/assets/img/semImagem.png';
                    previewImage.classList.add('d-none');
                }}
                }}";
    }

    /// <summary>
    /// Uses HttpUtility for escaping, defaults to the "success" icon, and leaves the outside-click
    /// and Escape options unset.
    /// </summary>
    public static string SweetAlert(string titulo, string mensagem, string tipo = "success")
    {
        mensagem = HttpUtility.JavaScriptStringEncode(mensagem);
        titulo = HttpUtility.JavaScriptStringEncode(titulo);


        return $@"
        Swal.fire({{
            title: '{titulo}',
            text: '{mensagem}',
            icon: '{tipo}',
            confirmButtonColor: '#ca3a2d'
        }});";
    }
}
