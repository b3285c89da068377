/*
 * Configures the web side of the service: the dependency-injection registrations and the order of
 * the HTTP request pipeline. Controllers sit behind a custom authentication scheme and a globally
 * registered verification filter. CORS admits only loopback origins. A React single-page app is
 * served from built files, or from its development server in Development.
 */
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.DataAccess;
using Telvonex.Vehicle.Data.Filters;
using Telvonex.Vehicle.Data.Handler;
using Microsoft.AspNetCore.SpaServices.ReactDevelopmentServer;

namespace Telvonex.Vehicle.Data
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public static void ConfigureServices(IServiceCollection services)
        {
            // Both the context and its options are transient, so every resolution gets a fresh
            // context that is not shared between consumers.
            services.AddDbContext<VehicleDataContext>(ServiceLifetime.Transient, ServiceLifetime.Transient);

            // In production, the React files will be served from this directory
            services.AddSpaStaticFiles(configuration =>
            {
                configuration.RootPath = $"{AppContext.BaseDirectory}{Path.DirectorySeparatorChar}wwwroot{Path.DirectorySeparatorChar}build";
            });

            //Register CORS
            services.AddCors(options =>
            {
                // ASP.NET Core forbids credentials with a wildcard origin, so an origin predicate
                // is used instead.
                options.AddPolicy(StringConstants.CorsPolicy, builder =>
                {
                    builder.AllowAnyHeader()
                           .AllowAnyMethod()
                           .SetIsOriginAllowed(IsLoopbackOrigin)
                           .AllowCredentials();
                });
            });

            //Register Scheme
            services.AddAuthentication(x => { x.DefaultScheme = nameof(AcsAuthSchemaOptions); })
            .AddScheme<AcsAuthSchemaOptions, AcsAuthenticationHandler>(nameof(AcsAuthSchemaOptions), opts => { });

            //Add Endpoint Verification
            services.AddControllersWithViews(options => options.Filters.AddService<AuthorizationFilterVerifyRequest>());
        }

        private static bool IsLoopbackOrigin(string origin)
        {
            return Uri.TryCreate(origin, UriKind.Absolute, out var uri) && uri.IsLoopback;
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public static void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }

            // Applied before any other middleware, so static-file responses also carry the
            // policy's headers.
            app.UseCors(StringConstants.CorsPolicy);

            // Must precede UseStaticFiles because it only rewrites a directory request to its
            // default file, for the static-file middleware to serve.
            app.UseDefaultFiles();
            app.UseStaticFiles();
            app.UseSpaStaticFiles();

            app.UseHttpsRedirection();
            app.UseRouting();
            // Authentication runs before authorization so the scheme's user is set when policies
            // are checked.
            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });

            if (!env.IsDevelopment())
            {
                app.UseHsts();
            }
            app.UseSpa(spa =>
            {
                // Climbs four directories above the base directory, and the null-forgiving
                // operators mean a shallower path throws.
                var buildDirectory = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory)?.Parent!.Parent!.Parent!.Parent!.FullName;

                spa.Options.SourcePath = Path.Combine(buildDirectory!, "wwwroot");

                if (env.IsDevelopment())
                {
                    // Runs the npm "start" script in the source path.
                    spa.UseReactDevelopmentServer(npmScript: "start");
                }
            });
        }
    }
}
