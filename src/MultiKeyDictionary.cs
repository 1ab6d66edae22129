/*
 * Maps a pair of keys to a value through a dictionary of inner dictionaries. Reading an unknown
 * outer key stores and returns a new empty inner dictionary, so d[a][b] = v needs no setup. The
 * two-key ContainsKey only reads and adds nothing.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// Hides the base indexer only when accessed through this type, and it has no setter.
    /// </summary>
    new public Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if(!base.ContainsKey(key))
            {
                base.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> subDictionary;
            base.TryGetValue(key, out subDictionary);
            return subDictionary;
        }
    }
 
 
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> subDictionary;
        base.TryGetValue(key1, out subDictionary);
        if(subDictionary == null)
        {
            return false;
        }
        return subDictionary.ContainsKey(key2);
    }
}
