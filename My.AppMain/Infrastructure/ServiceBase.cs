/*
 * Every request helper sends through the one injected HttpClient and hands the response to
 * Checked, which turns the three listed statuses into exceptions and otherwise returns the
 * response unchanged. Each helper then shapes the result: ReadObject for typed JSON,
 * IsSuccessStatusCode for the bool helpers, the body text, or the unread response wrapped as
 * IAPIResponse. Any other non-success status therefore reaches callers as default, false, null or
 * the wrapped response, not as an exception.
 */
using System.Net;
using System.Net.Http.Json;
using My.AppMain;

namespace My.Shared.Infrastructure;

/// <summary>
/// HTTP plumbing under APIService. 401 throws APIUnauthorizedException, 406 throws
/// APINotAcceptableException whose inner message is the response body, 400 throws
/// APIBadRequestException; the bool helpers answer false for any other failure.
/// </summary>
public class ServiceBase
{
    /// <summary>
    /// Supplied by the caller and never disposed here; every helper sends through it.
    /// </summary>
    private readonly HttpClient httpClient;

    public ServiceBase(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    protected async Task<T> GetRequestToObject<T>(string url)
    {
        var response = await Checked(await httpClient.GetAsync(url));
        return await ReadObject<T>(response);
    }

    protected async Task<bool> GetRequest(string url)
    {
        return (await Checked(await httpClient.GetAsync(url))).IsSuccessStatusCode;
    }

    protected async Task<IAPIResponse> GetRequestToApiResponse(string url)
    {
        // Wraps the response unread, so the caller sees the status and body of any status that
        // Checked lets through, 500 included.
        return new APIResponse { HttpResponse = await Checked(await httpClient.GetAsync(url)) };
    }

    protected async Task<bool> PostRequest<TBody>(string url, TBody body)
    {
        return (await Checked(await httpClient.PostAsJsonAsync(url, body))).IsSuccessStatusCode;
    }

    protected async Task<TResult> PostRequestToObject<TResult, TBody>(string url, TBody body)
    {
        var response = await Checked(await httpClient.PostAsJsonAsync(url, body));
        return await ReadObject<TResult>(response);
    }

    protected async Task<string> PostRequestToString<TBody>(string url, TBody body)
    {
        var response = await Checked(await httpClient.PostAsJsonAsync(url, body));
        // A 500 or 404 gives null here rather than the error body.
        return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
    }

    protected async Task<T> FormRequestToObject<T>(string url, MultipartFormDataContent content)
    {
        var response = await Checked(await httpClient.PostAsync(url, content));
        return await ReadObject<T>(response);
    }

    private static async Task<T> ReadObject<T>(HttpResponseMessage response)
    {
        // Failures, 204 and a zero Content-Length all yield default(T), which is null for class
        // types, so an empty body is not handed to the JSON reader; a response without a
        // Content-Length header is still read.
        if (!response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.NoContent || response.Content.Headers.ContentLength == 0)
        {
            return default;
        }
        return await response.Content.ReadFromJsonAsync<T>();
    }

    private static async Task<HttpResponseMessage> Checked(HttpResponseMessage response)
    {
        switch (response.StatusCode)
        {
            case HttpStatusCode.Unauthorized:
                throw new APIUnauthorizedException($"{response.RequestMessage?.RequestUri} answered 401");
            case HttpStatusCode.NotAcceptable:
                // The body is read before throwing so that its text becomes the inner exception's
                // message.
                string body = await response.Content.ReadAsStringAsync();
                throw new APINotAcceptableException($"{response.RequestMessage?.RequestUri} answered 406", new Exception(body));
            case HttpStatusCode.BadRequest:
                throw new APIBadRequestException(await response.Content.ReadAsStringAsync());
        }
        return response;
    }

    private class APIResponse : IAPIResponse
    {
        public HttpResponseMessage HttpResponse { get; set; }
    }
}
