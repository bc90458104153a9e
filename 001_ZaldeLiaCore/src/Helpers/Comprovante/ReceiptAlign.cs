/*
 * Three alignment options, implicitly numbered 0, 1 and 2.
 */
using System.Text.Json.Nodes;

namespace ZaldeLia.Core.Helpers.Comprovante
{
    public enum ReceiptAlign { Left, Center, Right }
}
