/*
 * Downloads HTTP content into a caller-supplied stream through the per-server HttpClient from
 * HttpConnectionService. One overload fetches a byte range and returns how many bytes were
 * appended. The other copies the whole response while reporting progress.
 */
using Newtonsoft.Json;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.Logging;
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    public class ByteReceiverService : Loggable
    {
        private readonly HttpConnectionService _httpConnectionService;

        public ByteReceiverService(HttpConnectionService httpConnectionService
            , Microsoft.Extensions.Logging.ILogger<ByteReceiverService> logger) : base(logger)
        {
            _httpConnectionService = httpConnectionService;
        }

        public async Task<long> DownloadAsync(string serevr, string url, Stream outputStream
            , long offset, long delta
            , bool configureAwait = true, CancellationToken ct = default)
        {
            // The result is the growth of outputStream.Length, so the stream must support Length:
            // for example, 2048 before and 2548 after returns 500.
            long readBytes = outputStream.Length;

            var httpClient = _httpConnectionService.GetHttpClient(serevr);
            // HTTP ranges are inclusive, so offset 1000 and delta 499 request bytes 1000-1499,
            // which is 500 bytes. Because the header is set on the client's DefaultRequestHeaders,
            // the finally block clears it even on failure or cancellation.
            httpClient.DefaultRequestHeaders.Range = new RangeHeaderValue(offset, offset + delta);
            try
            {
            using (var stream = await httpClient.GetStreamAsync(url, configureAwait, ct).ConfigureAwait(configureAwait))
            {
                if (stream != null)
                {
                    await stream.CopyToAsync(outputStream, ct);
                }
                else
                {
                    Warn($"{nameof(DownloadAsync)}: serevr={serevr}, url={url}, outputStream={outputStream}, offset={offset}, delta={delta} - stream is null, returns 0");
                    // A null response stream returns 0; the finally block still clears the Range
                    // header.
                    return 0;
                }
            }
            }
            finally
            {
            httpClient.DefaultRequestHeaders.Range = null;
            }
            
            long result = outputStream.Length - readBytes;

            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(DownloadAsync)}: serevr={serevr}, url={url}, outputStream={outputStream}, offset={offset}, delta={delta} - returns {result}");

            return result;
        }

        /// <summary>
        /// Sets no Range header, so the whole resource is copied through a 4096-byte buffer, and
        /// progress is reported by the CopyToAsync extension.
        /// </summary>
        public async Task DownloadAsync(string server, string url, Stream outputStream, IProgress<long> progress
            , bool configureAwait = true, CancellationToken ct = default)
        {
            var httpClient = _httpConnectionService.GetHttpClient(server);
            using (var s = await httpClient.GetStreamAsync(url, configureAwait, ct).ConfigureAwait(configureAwait))
            {
                if (s == null)
                {
                    Warn($"{nameof(DownloadAsync)}: server={server}, url={url}, outputStream={outputStream}, progress={progress} - input stream is null");
                    return;
                }

                if (DefaultSettings.IsDebugEnabled)
                    Debug($"{nameof(DownloadAsync)}: server={server}, url={url}, outputStream={outputStream}, progress={progress}");

                await s.CopyToAsync(outputStream, progress, 4096, configureAwait, ct).ConfigureAwait(configureAwait);
            }
        }
    }
}
