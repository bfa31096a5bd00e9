using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace System
{
    public static class HttpContentExtension
    {
        /// <summary>
        /// Преобразует HttpContent в указанный объект
        /// </summary>
        /// <typeparam name="T">тип объекта</typeparam>
        /// <param name="httpContent">содержимое ответа</param>
        public static async Task<T> ReadAsAsync<T>(this HttpContent httpContent)
        {
            //Read the string.
            var JsonDataResponse = await httpContent.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(JsonDataResponse);
        }

    }
}
