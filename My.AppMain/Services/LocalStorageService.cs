/*
 * Forwards each call unchanged to Blazored.LocalStorage, so pages depend only on the app's own
 * interface.
 */
namespace My.AppMain.Services
{
    /// <summary>
    /// ILocalStorageService over Blazored.LocalStorage.
    /// </summary>
    public class LocalStorageService : ILocalStorageService
    {
        /// <summary>
        /// Fully qualified because the app's own interface shares the name ILocalStorageService.
        /// </summary>
        private readonly Blazored.LocalStorage.ILocalStorageService localStorage;

        public LocalStorageService(Blazored.LocalStorage.ILocalStorageService localStorage)
        {
            this.localStorage = localStorage;
        }

        public async Task<T> GetItemAsync<T>(string key) => await localStorage.GetItemAsync<T>(key);

        public async Task SetItemAsync<T>(string key, T value) => await localStorage.SetItemAsync(key, value);

        public async Task RemoveItemAsync(string key) => await localStorage.RemoveItemAsync(key);
    }
}
