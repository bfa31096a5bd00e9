/*
 * Copies one stream into another in chunks and reports the total bytes copied after each chunk.
 */
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace System
{
    public static class StreamExtension
    {
        public static async Task CopyToAsync(this Stream source, Stream destination, IProgress<long> progress, int bufferSize = 4096, bool configureAwait = true, CancellationToken ct = default(CancellationToken))
        {
            byte[] buffer = new byte[bufferSize];
            long totalRead = 0;
            int bytesRead;
            // The loop ends when ReadAsync returns 0. With a 4096-byte buffer and a 10000-byte
            // source, progress reports 4096, 8192 and then 10000.
            while ((bytesRead = await source.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(configureAwait)) > 0)
            {
                await destination.WriteAsync(buffer, 0, bytesRead, ct).ConfigureAwait(configureAwait);
                // Cancellation is checked after each write, so a chunk already written is never
                // reported.
                ct.ThrowIfCancellationRequested();
                totalRead += bytesRead;
                progress?.Report(totalRead);
            }
        }
    }
}
