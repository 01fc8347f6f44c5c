// DataCache: mirrors the .NET DataCache dictionary (JSON) into sessionStorage.
const KEY = "My.AppMain.DataCache";

export function setDataCache(json) {
    sessionStorage.setItem(KEY, json ?? "{}");
}

export function getDataCache() {
    return sessionStorage.getItem(KEY);
}

export function clearDataCache(json) {
    sessionStorage.removeItem(KEY);
}
