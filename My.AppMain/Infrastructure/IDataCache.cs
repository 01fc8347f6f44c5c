/*
 * An async cache addressed by type alone, since no method takes a key; one overload adds a timeout
 * in minutes.
 */
namespace My.AppMain.Infrastructure
{
    public interface IDataCache
    {
        Task AddOrUpdateAsync<T>(T item);
        Task AddOrUpdateAsync<T>(T item, int timeoutInMinutes);
        Task<T?> GetAsync<T>();
        Task<bool> ExistsAsync<T>();
        Task RemoveAsync<T>();
        Task RemoveAllAsync();
    }
}
