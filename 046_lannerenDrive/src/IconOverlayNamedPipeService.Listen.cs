using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace lanneren.Drive
{
    /// <summary>
    /// Listening half of the service: each connection carries one request line
    /// &lt;data&gt;&lt;command&gt;…&lt;/command&gt;&lt;path&gt;…&lt;/path&gt;…&lt;/data&gt; (from the Explorer
    /// property page, the Explorer verbs or a second copy of the program) and gets one
    /// percent-escaped answer line.
    /// </summary>
    public partial class IconOverlayNamedPipeService
    {
        private void Start()
        {
            for (int i = 0; i < _numOfPipes; i++)
                Task.Run(ListenAsync);
        }

        private async Task ListenAsync()
        {
            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    using (var server = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, _numOfPipes, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, _bufferSize, _bufferSize))
                    {
                        await server.WaitForConnectionAsync(_cts.Token).ConfigureAwait(false);
                        using (var reader = new StreamReader(server, Encoding.UTF8, false, _bufferSize, true))
                        using (var writer = new StreamWriter(server, new UTF8Encoding(false), _bufferSize, true) { AutoFlush = true })
                        {
                            string request = await reader.ReadLineAsync().ConfigureAwait(false);
                            if (request == null) continue;
                            string answer = await HandleAsync(request).ConfigureAwait(false);
                            if (answer != null && server.IsConnected)
                                await writer.WriteLineAsync(answer).ConfigureAwait(false);
                        }
                    }
                }
                catch (OperationCanceledException) { }
                catch (Exception e)
                {
                    Error(e, "IconOverlayNamedPipeService: request failed");
                }
            }
        }

        /// <summary>Answers one request; null when the command has no answer.</summary>
        internal async Task<string> HandleAsync(string request)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(request);
            string Field(string name) => doc.DocumentElement.SelectSingleNode(name)?.InnerText;
            string command = Field("command"), path = Field("path");
            if (DefaultSettings.IsDebugEnabled) Debug($"HandleAsync: command={command}, path={path}");
            switch (command)
            {
                case "show":
                    _ = Program.RunTaskInUiContext(Program.NotifyIconPerformClick);
                    return null;
                case "lockeduser":
                    return Uri.EscapeDataString(_driveItemsManager.GetLockedUserOrIsDirectory(path) ?? string.Empty);
                case "getserver":
                    return Uri.EscapeDataString(_driveItemsManager.GetServer1(path) ?? string.Empty);
                case "privateproject":
                    return Uri.EscapeDataString(_driveItemsManager.IsProjectPrivate(path).ToString());
                case "getversions":
                    return Uri.EscapeDataString(await _driveItemsManager.GetVersions(path).ConfigureAwait(false) ?? string.Empty);
                case "getattributes":
                    return Uri.EscapeDataString(await _driveItemsManager.GetAttributes(path).ConfigureAwait(false) ?? string.Empty);
                case "restoreversion":
                    return (await _driveItemsManager.RestoreVersion(path, Field("guid")).ConfigureAwait(false)).ToString();
                case "lock":
                    return (await _driveItemsManager.LockObjectAsync(path).ConfigureAwait(false)).ToString();
                case "unlock":
                    return (await _driveItemsManager.UnlockObject(path).ConfigureAwait(false)).ToString();
                default:
                    Warn($"HandleAsync: unknown command {command}");
                    return string.Empty;
            }
        }
    }
}
