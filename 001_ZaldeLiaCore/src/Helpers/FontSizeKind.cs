/*
 * Three font size choices, implicitly numbered 0, 1 and 2 in order.
 */
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Core.Helpers
{
    public enum FontSizeKind { Pequena, Media, Grande }
 }
