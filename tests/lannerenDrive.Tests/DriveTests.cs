using System;
using System.IO;
using System.Reflection;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using lanneren.Drive;
using lanneren.Drive.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;

namespace lannerenDrive.Tests
{
    public class DriveTests
    {
        /// <summary>The services as Startup.ConfigureServices wires them, with the program's logger.</summary>
        private static IServiceProvider Services()
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new System.Collections.Generic.Dictionary<string, string>
            {
                { "Logging:LogFilePrefix", "lanneren" }, { "Logging:LogLevel:Default", "Error" }
            }).Build();
            DefaultSettings.Initialize();
            var services = new ServiceCollection();
            services.AddSingleton<IConfiguration>(configuration);
            services.AddLogging(logging => logging.AddLogger());
            new Startup(configuration).ConfigureServices(services);
            var provider = services.BuildServiceProvider();
            // Main keeps both in Program's statics; the services read them from there.
            var program = typeof(Startup).Assembly.GetType("lanneren.Drive.Program");
            program.GetField("_configuration", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, configuration);
            program.GetProperty("ServiceProvider").SetValue(null, provider);
            return provider;
        }

        [Fact]
        public async Task LoginToServer()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                // The server's extension module matches this program's version.
                server.ExtensionVersion = typeof(Startup).Assembly.GetName().Version.ToString();
                var auth = Services().GetRequiredService<AuthorizationService>();
                var result = await auth.AuthorizeAsync(server.Url, "user", "secret", false);
                Assert.Equal(AuthorizationResult.Success, result);
                Assert.True(auth.IsUserAuthorized(server.Url));
            }
        }

        [Fact]
        public async Task WrongPasswordGetsProgramsAnswer()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                var auth = Services().GetRequiredService<AuthorizationService>();
                Assert.Equal(AuthorizationResult.WrongLoginOrPassword, await auth.AuthorizeAsync(server.Url, "user", "wrong", false));
                Assert.False(auth.IsUserAuthorized(server.Url));
            }
        }
    
        [Fact]
        public void PropertyPageAsksAboutFileOfNoMountedDrive()
        {
            Services().GetRequiredService<IconOverlayNamedPipeService>();
            using (var pipe = new NamedPipeClientStream(".", "lannerenPipe", PipeDirection.InOut))
            {
                pipe.Connect(5000);
                var writer = new StreamWriter(pipe, Encoding.UTF8, 256, true) { AutoFlush = true };
                var reader = new StreamReader(pipe, Encoding.UTF8, false, 256, true);
                // The request the Explorer property page sends first.
                writer.WriteLine("<data><command>lockeduser</command><path>Q:\\a.txt</path></data>");
                Assert.Equal(string.Empty, Uri.UnescapeDataString(reader.ReadLine()));
            }
        }
    }
}
