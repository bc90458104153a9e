/*
 * A message-and-status pair used in API replies, with Message defaulting to OK.
 */
namespace ZaldeLia.Core.DTOs.API.Response;

public class Detalhes
{
    public string Message { get; set; } = "OK";
    public int Status { get; set; }
}
