/*
 * HTTP calls to the backend: GET, and POST carrying either a token string or a Profile for
 * authentication, plus SendXmlAsync for a request the caller has already built.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Structures;

namespace Jalrebex.Selmenex.Controllers
{
    public interface ISelmenexHttpClient
    {
        Task<HttpResponseMessage> GetAsync(string requestUri, string token);
        Task<HttpResponseMessage> PostAsync(string requestUri, Profile profile, HttpContent content);
        Task<HttpResponseMessage> PostAsync(string requestUri, string token, HttpContent content);
        Task<HttpResponseMessage> SendXmlAsync(HttpRequestMessage message);
    }
}
