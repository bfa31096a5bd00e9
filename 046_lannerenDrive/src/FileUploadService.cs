/*
 * Uploads one local file to a server as a binary POST and returns the response body as the new
 * guid.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    public class FileUploadService : Loggable
    {
        private readonly HttpConnectionService _httpConnectionService;

        public FileUploadService(HttpConnectionService httpConnectionService, ILogger<FileUploadService> logger) : base(logger)
        {
            _httpConnectionService = httpConnectionService;
        }

        public async Task<string> UploadFileAsync(string server, string guid, string path, string filename, string creationTime, string lastWriteTime, IProgress<long> progress, bool configureAwait = true, CancellationToken ct = default)
        {
            var httpClient = _httpConnectionService.GetHttpClient(server);
            var newGuid = string.Empty;
            // The file is opened with FileShare.ReadWrite, so it can be read while another process
            // still writes to it.
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The caller's progress reporter is passed to StreamContentWithProgress together
                // with a 4,096,000-byte buffer.
                using (var content = new StreamContentWithProgress(fileStream, 4096000, progress))
                {
                    content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/binary");
                    content.Headers.ContentLength = fileStream.Length;
                    // The file name and the machine FQDN go through Escape. The guid and both time
                    // strings are put into the query exactly as passed.
                    var response = await httpClient.PostAsync(server + "/api/nanodisk/data/v1/files/upload?guid=" + guid + "&name=" + filename.Escape()
                    + "&createtime=" + creationTime + "&modifytime=" + lastWriteTime + "&computer=" + MachineHelper.FQDN.Escape(), content, configureAwait, ct).ConfigureAwait(configureAwait);
                    // A non-success status throws here, so no guid is returned; the using blocks
                    // still dispose the content and the file stream.
                    response.EnsureSuccessStatusCode();
                    newGuid = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(configureAwait);
                }
            }
            if (DefaultSettings.IsDebugEnabled) Debug("UploadFileAsync: serverurl=" + server + ", guid=" + guid + ", path=" + path + ", filename=" + filename + ", creationTime=" + creationTime + ", lastWriteTime=" + lastWriteTime + " - returns " + newGuid);
            return newGuid;
        }
    }
}
