// Stand-in for the ServiceStack client packages (ServiceStack.Client, ServiceStack.Interfaces):
// JsonServiceClient, WebServiceException, IReturn<T>, Authenticate and AuthenticateResponse.
// A real HTTP client; ServiceStack.Text does the JSON on the wire.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ServiceStack.Text;

namespace ServiceStack
{
    /// <summary>
    /// Marks a request DTO with the type of its response, so callers need no type argument.
    /// </summary>
    public interface IReturn<T>
    {
    }

    /// <summary>
    /// Signs in (provider "credentials") or out (provider "logout"); the answer sets the session cookie.
    /// </summary>
    public class Authenticate : IReturn<AuthenticateResponse>
    {
        public string provider { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool? RememberMe { get; set; }
        public Dictionary<string, string> Meta { get; set; }
    }

    public class AuthenticateResponse
    {
        public Dictionary<string, string> Meta { get; set; }
    }

    /// <summary>
    /// A non-2xx answer of the service: the HTTP status and the message of its ResponseStatus.
    /// Not a WebException, which the app keeps for timeouts and connection failures.
    /// </summary>
    public class WebServiceException : Exception
    {
        public WebServiceException(int statusCode, string errorCode, string message) : base(message)
        {
            StatusCode = statusCode;
            ErrorCode = errorCode;
        }

        public int StatusCode { get; }

        public string ErrorCode { get; }
    }

    /// <summary>
    /// Posts request DTOs as JSON to {baseUrl}json/reply/{RequestTypeName} (one-way: json/oneway/).
    /// One cookie container per client, so the session set by Authenticate rides on later calls.
    /// </summary>
    public class JsonServiceClient
    {
        private readonly HttpClient _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        private readonly string _baseUrl;

        public JsonServiceClient(string baseUrl)
        {
            _baseUrl = baseUrl.TrimEnd('/') + "/";
        }

        public TimeSpan? Timeout
        {
            get => _http.Timeout;
            set => _http.Timeout = value ?? System.Threading.Timeout.InfiniteTimeSpan;
        }

        public Task<TResponse> PostAsync<TResponse>(IReturn<TResponse> requestDto) => PostAsync<TResponse>((object)requestDto);

        public async Task<TResponse> PostAsync<TResponse>(object requestDto)
        {
            var body = await Post("reply", requestDto).ConfigureAwait(false);
            return JsonSerializer.DeserializeFromString<TResponse>(body);
        }

        public Task<TResponse> SendAsync<TResponse>(IReturn<TResponse> requestDto) => PostAsync<TResponse>((object)requestDto);

        public Task<TResponse> SendAsync<TResponse>(object requestDto) => PostAsync<TResponse>(requestDto);

        public void SendOneWay(object requestDto)
        {
            Post("oneway", requestDto).GetAwaiter().GetResult();
        }

        private async Task<string> Post(string kind, object requestDto)
        {
            var type = requestDto.GetType();
            var content = new StringContent(JsonSerializer.SerializeToString(requestDto, type), Encoding.UTF8, "application/json");
            HttpResponseMessage response;
            try
            {
                response = await _http.PostAsync(_baseUrl + "json/" + kind + "/" + type.Name, content).ConfigureAwait(false);
            }
            catch (TaskCanceledException ex)
            {
                throw new WebException("The request to " + type.Name + " timed out.", ex, WebExceptionStatus.Timeout, null);
            }
            catch (HttpRequestException ex)
            {
                throw new WebException(ex.Message, ex, WebExceptionStatus.ConnectFailure, null);
            }

            using (response)
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    var status = body.TrimStart().StartsWith("{") ? JsonSerializer.DeserializeFromString<ErrorBody>(body)?.ResponseStatus : null;
                    throw new WebServiceException((int)response.StatusCode, status?.ErrorCode,
                        string.IsNullOrEmpty(status?.Message) ? response.ReasonPhrase : status.Message);
                }
                return body;
            }
        }

        /// <summary>The error body the service sends: {"ResponseStatus":{"ErrorCode":…,"Message":…}}.</summary>
        private class ErrorBody
        {
            public ErrorStatus ResponseStatus { get; set; }
        }

        private class ErrorStatus
        {
            public string ErrorCode { get; set; }
            public string Message { get; set; }
        }
    }
}
