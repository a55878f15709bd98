/*
 * Exposes one shared Hashtable of object keys and values through a static field.
 */
using System.Collections;

internal class ValueCache
{
    /// <summary>
    /// This is null until some code assigns a table, since it has no initializer.
    /// </summary>
    internal static Hashtable Values;
}
