using System.Threading.Tasks;

namespace My.AppMain.Services
{
    /// <summary>
    /// Local browser storage helper methods
    /// </summary>
    public interface ILocalStorageService
    {
        /// <summary>
        /// Get item from storage
        /// </summary>
        Task<T> GetItemAsync<T>(string key);

        /// <summary>
        /// Set item to storage
        /// </summary>
        Task SetItemAsync<T>(string key, T value);

        /// <summary>
        /// Remove item from storage
        /// </summary>
        Task RemoveItemAsync(string key);
    }
}
