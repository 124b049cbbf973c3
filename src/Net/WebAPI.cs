/*
 * Blocking JSON GET and POST over one shared HttpClient: each waits on the async call and then
 * deserializes the reply body into T.
 */
using System.Net.Http;
using System.Net.Http.Json;

namespace Galrarix.Net
{
    /// <summary>
    /// 服务器api调用（同步，JSON）
    /// </summary>
    public static class WebAPI
    {
        private static readonly HttpClient client = new HttpClient();

        public static T Get<T>(string url)
        {
            return client.GetFromJsonAsync<T>(url).GetAwaiter().GetResult();
        }

        public static T Post<T>(string url, object body)
        {
            var response = client.PostAsJsonAsync(url, body).GetAwaiter().GetResult();
            return response.Content.ReadFromJsonAsync<T>().GetAwaiter().GetResult();
        }
    }
}
