using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    /// <summary>
    /// Request body read from a stream in chunks of bufferSize bytes, reporting the bytes sent so far.
    /// </summary>
    public class StreamContentWithProgress : HttpContent
    {
        private readonly Stream _stream;
        private readonly int _bufferSize;
        private readonly IProgress<long> _progress;

        public StreamContentWithProgress(Stream stream, int bufferSize, IProgress<long> progress)
        {
            _stream = stream;
            _bufferSize = bufferSize;
            _progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var buffer = new byte[_bufferSize];
            long sent = 0;
            int read;
            while ((read = await _stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
            {
                await stream.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                sent += read;
                _progress?.Report(sent);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = _stream.CanSeek ? _stream.Length : -1;
            return _stream.CanSeek;
        }
    }

    /// <summary>
    /// IProgress that runs the handler on the reporting thread at once (Progress&lt;T&gt; posts it).
    /// </summary>
    public class SynchronousProgress<T> : IProgress<T>
    {
        private readonly Action<T> _handler;
        public SynchronousProgress(Action<T> handler) { _handler = handler; }
        public void Report(T value) => _handler(value);
    }
}
