/*
 * Sets up the web host's service container and request pipeline. ConfigureServices registers the
 * program's services, nearly all as singletons built once and shared, including the main window
 * and context menu, plus MediatR handlers from the program's assembly. Configure adds a stage that
 * sets CORS headers on responses, then the options, rate-limit and MVC stages, and last publishes
 * the root service provider through Program.ServiceProvider. The host calls ConfigureServices
 * before Configure, so the Service singleton read by the origin check is registered before any
 * request arrives.
 */
using lanneren.Drive.Cache;
using lanneren.Drive.CacheProvider;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Models;
using lanneren.Drive.NamedPipeServices.Users.ViewModels;
using lanneren.Drive.Utility;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MediatR;
using System;
using System.Linq;

namespace lanneren.Drive
{
    public class Startup
    {
        public IConfiguration Configuration { get; }


        #region [  CONSTRUCTORS  ]

        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        #endregion [  CONSTRUCTORS  ]

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddMvc().SetCompatibilityVersion(Microsoft.AspNetCore.Mvc.CompatibilityVersion.Version_2_1);
            services.AddMvc(mvcOtions =>
            {
            });

            // Each singleton is created on first resolution and the same instance goes to every
            // consumer, so any state it holds is shared across requests for the program's
            // lifetime.
            services.AddSingleton<AccessTokenExpirationObservingService>();
            services.AddSingleton<AuthorizationService>();
            services.AddSingleton<ByteReceiverService>();
            services.AddSingleton<CancelEditRequestNotifier>();
            services.AddSingleton<ConsoleNamedPipeService>();
            services.AddSingleton<DirectoryManager>();
            services.AddSingleton<DriveItemInfoService>();
            services.AddSingleton<DriveItemsManager>();
            services.AddSingleton<ExtensionModuleCompatibilityChecker>();
            services.AddSingleton<FileChangedNotifier>();
            services.AddSingleton<FileManager>();
            services.AddSingleton<FileUploadService>();
            services.AddSingleton<HttpConnectionService>();
            services.AddSingleton<IconOverlayNamedPipeService>();
            services.AddSingleton<LinkCreatedNotifier>();
            services.AddSingleton<AgreementCreatedNotifier>();
            services.AddSingleton<Logging.LogCleaner>();
            services.AddSingleton<NotificationService>();
            services.AddSingleton<RecentAuthenticationService>();
            services.AddSingleton<RefreshTokenManager>();
            services.AddSingleton<RootManager>();
            services.AddSingleton<Service>();
            services.AddSingleton<SignalRConnectionService>();
            services.AddSingleton<TempFoldersManager>();
            services.AddSingleton<UpdateCheckerService>();
            services.AddSingleton<UserDtoManager>();
            services.AddSingleton<ServerInfoManager>();
            services.AddSingleton<AvatarManager>();
            services.AddSingleton<LicenseChecker>();
            services.AddSingleton<IncompatibleServersRemover>();
            services.AddSingleton<UploadProgressMiddleware>();
            services.AddSingleton<ReconnectService>();
            services.AddSingleton<ExtensionsRestrictionService>();
            services.AddSingleton<EntriesHelper>();
            services.AddSingleton<ConflictsManager>();

            // Scans the assembly containing Program and registers the MediatR handlers found
            // there, so new handlers in that assembly need no line here.
            services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(Program).Assembly));

            services.AddSingleton<Logging.LogRepository>();
            services.AddSingleton< Logging.LoggerFactory>();

            services.AddSingleton<MainForm>();
            services.AddSingleton<ContextMenu>();

            #region [ NamedPipeServices module ]

            // Unlike the rest, this is transient: every resolution builds a new Servers object.
            services.AddTransient<Servers>();

            #endregion [ /NamedPipeServices module ]
        }

        public void Configure(IApplicationBuilder app, IHostingEnvironment env)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }

            // Pipeline stages run in the order of these Use calls; putting this one first lets its
            // callback cover responses written by every later stage.
            app.Use(async (context, next) =>
            {
                // OnStarting runs just before headers are sent, after later stages have run, so
                // the ContainsKey checks leave a header a controller already set alone; Add
                // without them would throw on a duplicate key.
                context.Response.OnStarting(() =>
                {
                    if (!context.Response.Headers.ContainsKey("Access-Control-Allow-Headers"))
                        context.Response.Headers.Add("Access-Control-Allow-Headers", "Origin, X-Requested-With, Content-Type, Accept");

                    if (!context.Response.Headers.ContainsKey("Access-Control-Allow-Methods"))
                        context.Response.Headers.Add("Access-Control-Allow-Methods", "GET, HEAD, OPTIONS, POST");

                    // Only the pages of a server entered at the program's login may read the answers.
                    var origin = context.Request.Headers["Origin"].ToString();
                    // GetLeftPart(Authority) cuts a stored server address to scheme, host and
                    // port, dropping any path, which is the form a browser sends in Origin.
                    // Matching ignores case; an origin matching no entry, or an entry that is not
                    // an absolute URI, gets no Allow-Origin header. Service is resolved on each
                    // response, so the current server list is read every time.
                    if (!context.Response.Headers.ContainsKey("Access-Control-Allow-Origin") &&
                        app.ApplicationServices.GetRequiredService<Service>().Servers.Any(s => Uri.TryCreate(s, UriKind.Absolute, out var uri) &&
                            string.Equals(uri.GetLeftPart(UriPartial.Authority), origin, StringComparison.OrdinalIgnoreCase)))
                        context.Response.Headers.Add("Access-Control-Allow-Origin", origin);

                    // No async work happens here, so an already completed task is returned.
                    return System.Threading.Tasks.Task.FromResult(0);
                });
                await next();
            });


            app.UseOptions();
            app.UseRateLimiter(60);
            app.UseMvc();

            // The root provider goes into a static so code created outside the container can
            // resolve these singletons; it is set only after the pipeline is built.
            var svc = app.ApplicationServices;
            Program.ServiceProvider = svc;
        }
    }
}
