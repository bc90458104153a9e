namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// One row of the size list; no member is used yet.
/// </summary>
public class TamanhoViewModel
{
}
