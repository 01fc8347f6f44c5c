// Authentication: keeps the signed-in display name in a cookie the sites of the domain can read.
const COOKIE = "PersistentName";

export function setPersistentNameCookie(displayName) {
    const maxAge = 60 * 60 * 24 * 365;
    document.cookie = `${COOKIE}=${encodeURIComponent(displayName ?? "")}; path=/; max-age=${maxAge}; SameSite=Lax`;
}

export function deletePersistentNameCookie() {
    document.cookie = `${COOKIE}=; path=/; max-age=0; SameSite=Lax`;
}
