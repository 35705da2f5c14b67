/*
 * Empty internal class that declares no members and holds nothing.
 */
using Microsoft.Extensions.Caching.Memory;

namespace WelmeVex.Platform.Mvc
{
    internal class BaseMemoryCache
    {
    }
}
