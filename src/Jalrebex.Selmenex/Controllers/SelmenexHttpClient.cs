/*
 * Sends GET and POST requests through one injected HttpClient, setting the Authorization and
 * Accept headers on its DefaultRequestHeaders just before each send. Those defaults belong to the
 * shared client, so a value set by one call stays in place for later calls on the same instance
 * until another call overwrites it. Each public method first sets the authorization, then may
 * reset Accept to a single media type, then passes the request to the matching HttpClient method
 * and returns its result unchanged. Profile overloads send no authorization, and string-token
 * overloads send a Bearer token.
 */
using Jalrebex.Selmenex.Domain.Structures;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Controllers
{
    public class SelmenexHttpClient : ISelmenexHttpClient
    {
        /// <summary>
        /// Supplied by the caller; every request made by this class goes through it, and its
        /// default headers hold the state that the methods set.
        /// </summary>
        readonly HttpClient _client;

        public SelmenexHttpClient(HttpClient client)
        {
            _client = client;
        }

        public Uri BaseAddress
        {
            get { return _client.BaseAddress; }
            // HttpClient rejects a new base address once it has started sending requests, so set
            // this before the first call.
            set { _client.BaseAddress = value; }
        }

        /// <summary>
        /// Accept is left untouched here, so the request carries whatever Accept header an earlier
        /// JSON or XML call left on the client.
        /// </summary>
        public async Task<HttpResponseMessage> GetAsync(string requestUri, Profile profile)
        {
            AddAuthorizationHeader(profile);

            return await _client.GetAsync(requestUri);
        }

        public async Task<HttpResponseMessage> GetAsync(string requestUri, string token)
        {
            AddAuthorizationHeader(token);

            return await _client.GetAsync(requestUri);
        }

        public async Task<HttpResponseMessage> GetAsyncReturnJson(string requestUri, Profile profile)
        {
            AddAuthorizationHeader(profile);  

            // Clearing first makes JSON the only accepted type, rather than adding it to a value
            // left by an earlier call.
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return await _client.GetAsync(requestUri);
        }

        public async Task<byte[]> GetByteArrayAsync(string requestUri, Profile profile)
        {
            AddAuthorizationHeader(profile);

            return await _client.GetByteArrayAsync(requestUri);
        }

        public async Task<HttpResponseMessage> PostAsyncReturnJson(string requestUri, Profile profile, HttpContent content)
        {
            AddAuthorizationHeader(profile);

            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return await _client.PostAsync(requestUri, content);
        }

        public async Task<HttpResponseMessage> PostAsync(string requestUri, Profile profile, HttpContent content)
        {
            AddAuthorizationHeader(profile);

            return await _client.PostAsync(requestUri, content);
        }

        public async Task<HttpResponseMessage> PostAsync(Uri requestUri, Profile profile, HttpContent content)
        {
            AddAuthorizationHeader(profile);

            return await _client.PostAsync(requestUri, content);
        }

        public async Task<HttpResponseMessage> PostAsync(string requestUri, Profile profile, HttpContent content, CancellationToken cancellationToken)
        {
            AddAuthorizationHeader(profile);

            return await _client.PostAsync(requestUri, content, cancellationToken);
        }

        public async Task<HttpResponseMessage> PostAsync(Uri requestUri, Profile profile, HttpContent content, CancellationToken cancellationToken)
        {
            AddAuthorizationHeader(profile);

            return await _client.PostAsync(requestUri, content, cancellationToken);
        }

        /// <summary>
        /// Unlike the Profile overloads, this one sends a Bearer token and asks for text/xml
        /// replies.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync(string requestUri, string token, HttpContent content)
        {
            AddAuthorizationHeader(token);

            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/xml"));

            return await _client.PostAsync(requestUri, content);
        }

        /// <summary>
        /// No authorization is set here, so the message goes out with whichever Authorization
        /// default the last call left on the client, unless the message sets its own.
        /// </summary>
        public async Task<HttpResponseMessage> SendXmlAsync(HttpRequestMessage message)
        {
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));
            return await _client.SendAsync(message);
        }

        private void AddAuthorizationHeader(Profile profile)
        {
            // These calls go out without a token, so one left by an earlier call is dropped.
            _client.DefaultRequestHeaders.Authorization = null;
        }

        private void AddAuthorizationHeader(string token)
        {
            // A null token removes the header. For example, after a call with "abc" the client
            // holds "Bearer abc", and a later call with null clears it.
            if (token != null)
            {
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            else
            {
                _client.DefaultRequestHeaders.Authorization = null;
            }
        }
    }
}
