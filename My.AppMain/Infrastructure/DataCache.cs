/*
 * Keeps one cached value per type in memory with an expiry time, and mirrors the whole set through
 * a JavaScript module so it can be reloaded later. The dictionary key is the type's
 * assembly-qualified name, so adding a second value of the same type replaces the first. Every
 * public read goes through ExistsAsync, which first reloads from the module when memory is empty
 * and drops an expired entry when it finds one. Every change rewrites the full serialized
 * dictionary; storage errors are only logged, so memory and storage can differ after a failure.
 */
using My.AppMain.Services;
using My.Shared.Models;
using Microsoft.JSInterop;
using System.Text.Json;

namespace My.AppMain.Infrastructure;
public class DataCache : IDataCache
{
    public DataCache()
    {

    }
    /// <summary>
    /// Each storage call imports this module again before invoking its function.
    /// </summary>
    private const string JAVASCRIPT_PATH = "./_content/My.AppMain/js/DataCache.js";
    private IJSRuntime JSRuntime { get; }
    /// <summary>
    /// Keyed by assembly-qualified type name; each value holds the item as object together with its
    /// expiry.
    /// </summary>
    private Dictionary<string, DataCacheItem> DataCacheItems = new();
    /// <summary>
    /// Used by the one-argument AddOrUpdateAsync; the parameterless constructor keeps 60.
    /// </summary>
    private int DefaultTimeoutInMinutes = 60;
    public DataCache(int _defaultTimeoutInMinutes, IJSRuntime _jsRuntime)
    {
        DefaultTimeoutInMinutes = _defaultTimeoutInMinutes;
        JSRuntime = _jsRuntime;
    }
    public async Task AddOrUpdateAsync<T>(T item)
    {
        await AddOrUpdateAsync(item, DefaultTimeoutInMinutes);
    }
    /// <summary>
    /// ExistsAsync either finds a live entry, which is removed here, or removes an expired one
    /// itself, so the key is always free before Add and Add never meets a duplicate. Example:
    /// timeoutInMinutes 30 at 10:00 local time gives Expires 10:30.
    /// </summary>
    public async Task AddOrUpdateAsync<T>(T item, int timeoutInMinutes)
    {
        if (await ExistsAsync<T>())
        {
            DataCacheItems.Remove(typeof(T).AssemblyQualifiedName);
        }
        DataCacheItems.Add(typeof(T).AssemblyQualifiedName, new DataCacheItem()
        {
            Expires = DateTime.Now.AddMinutes(timeoutInMinutes),
            Item = item,
        });
        await WriteToStorageAsync();
    }
    /// <summary>
    /// Returns default(T), null for reference types and 0 for int, when nothing is cached or the
    /// entry has expired.
    /// </summary>
    public async Task<T> GetAsync<T>()
    {
        T oReturn = default(T);
        if (await ExistsAsync<T>())
        {
            // The cast holds after a reload because CheckStorageAsync deserializes each item again
            // into the type named by its key.
            oReturn = (T)DataCacheItems[typeof(T).AssemblyQualifiedName].Item;
        }
        return oReturn;
    }
    /// <summary>
    /// The check uses DateTime.Now with &lt;=, so an entry expiring at 11:00 still counts at
    /// exactly 11:00 and is removed and written out at any later moment.
    /// </summary>
    public async Task<bool> ExistsAsync<T>()
    {
        bool bReturn = false;
        string ItemType = typeof(T).AssemblyQualifiedName;
        await CheckStorageAsync();
        if (DataCacheItems.ContainsKey(ItemType))
        {
            DataCacheItem dci = DataCacheItems[ItemType];
            if (DateTime.Now <= dci.Expires)
            {
                bReturn = true;
            }
            else
            {
                await RemoveAsync<T>();
            }
        }
        return bReturn;
    }
    /// <summary>
    /// Removing an absent key does nothing, but storage is rewritten either way.
    /// </summary>
    public async Task RemoveAsync<T>()
    {
        DataCacheItems.Remove(typeof(T).AssemblyQualifiedName);
        await WriteToStorageAsync();
    }
    /// <summary>
    /// Memory is reset before clearing, so ClearStorageAsync serializes an empty dictionary.
    /// </summary>
    public async Task RemoveAllAsync()
    {
        DataCacheItems = new();
        await ClearStorageAsync();
    }
    /// <summary>
    /// The entire dictionary is serialized on each write, so the cost grows with the number of
    /// cached types.
    /// </summary>
    private async Task WriteToStorageAsync()
    {
        try
        {
            string json = JsonSerializer.Serialize<Dictionary<string, DataCacheItem>>(DataCacheItems);
            var module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
            await module.InvokeVoidAsync("setDataCache", json);
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error writing DataCache to SessionStorage. " + ex.Message);
        }
    }
    private async Task CheckStorageAsync()
    {
        try
        {
            // Storage is read only when the dictionary is empty, so once any entry is in memory
            // storage is not read again; after the last entry is removed, the next check reads it
            // again.
            if (DataCacheItems.Count == 0)
            {
                var module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
                var JsonString = await module.InvokeAsync<string>("getDataCache");
                if (!string.IsNullOrEmpty(JsonString))
                {
                    // If any step of the reload throws, the catch below leaves an empty cache
                    // rather than a partly loaded one.
                    DataCacheItems = JsonSerializer.Deserialize<Dictionary<string, DataCacheItem>>(JsonString);
                    foreach (KeyValuePair<string, DataCacheItem> kvp in DataCacheItems)
                    {
                        // Values come back as JsonElement, so each is deserialized again into the
                        // type named by its key; a cached null stays null.
                        Type t = Type.GetType(kvp.Key);
                        if (kvp.Value.Item is JsonElement je)
                        {
                            kvp.Value.Item = JsonSerializer.Deserialize(je.GetRawText(), t);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error reading SessionStorage. " + ex.Message);
            DataCacheItems = new();
        }
    }
    private async Task ClearStorageAsync()
    {
        try
        {
            string json = JsonSerializer.Serialize<Dictionary<string, DataCacheItem>>(DataCacheItems);
            var module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
            await module.InvokeVoidAsync("clearDataCache", json);
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error clearing DataCache in SessionStorage. " + ex.Message);
        }
    }
    /// <summary>
    /// Item is typed object, which is why a JSON reload yields JsonElement and needs the second
    /// pass above.
    /// </summary>
    private class DataCacheItem
    {
        public DateTime Expires { get; set; }
        public object Item { get; set; }
    }
}
