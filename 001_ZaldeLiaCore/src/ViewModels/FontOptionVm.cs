/*
 * A selectable font: its key, display label and source URL.
 */
namespace ZaldeLia.Core.ViewModels
{
  
public class FontOptionVm
{
    public string Key { get; set; } = "";
    public string Label { get; set; } = "";
    public string Url { get; set; } = "";
}

}
