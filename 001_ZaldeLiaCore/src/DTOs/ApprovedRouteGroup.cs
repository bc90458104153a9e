/*
 * Immutable record pairing a route with its city and state.
 */
namespace ZaldeLia.Core.DTOs
{
    public sealed record ApprovedRouteGroup(string Route, string City, string State);
}
