using System.Collections.Immutable;
using System.Reflection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Communication.Model;
using Telvonex.Vehicle.Data.ComponentConfiguration;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.EventSubscription;
using Telvonex.Vehicle.Data.ExternalData;
using Telvonex.Vehicle.Data.Security.AcsEndpointRegistration;
using Telvonex.Vehicle.Data.Service;
using Telvonex.Vehicle.Data.Service.BackgroundServices;
using Telvonex.Vehicle.Data.Service.Component;
using Telvonex.Vehicle.Data.Service.LicensePlate;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.WebPage;
using Xunit;

namespace Telvonex.Vehicle.Data.Tests;

/// <summary>
/// The ACS camera list after a failed call, a start that stops on a missing certificate,
/// the event loop while the subscription start keeps failing, and the telemetry send cycle while
/// errors are recorded.
/// </summary>
public class VehicleDataServicesTests
{
    [Fact]
    public async Task CameraService_AsksAcsAgainAfterAnOfflineAnswer()
    {
        var answers = new Queue<string>(["", "{\"cameras\":[{\"Name\":\"Gate camera\"}]}"]);
        var http = Fake<ITelvonexHttpClientFactory>.Create((m, _) => m.Name switch
        {
            nameof(ITelvonexHttpClientFactory.PostAsync) => Task.FromResult(answers.Dequeue()),
            nameof(ITelvonexHttpClientFactory.GetStringContentData) => new StringContent(""),
            _ => null,
        }, out _);
        using var cache = new CacheService<ApiEnvelopeModel<IImmutableList<Camera.Model.Camera>>>();
        var cameraService = new CameraService(http, NullLogger<CameraService>.Instance, cache, new TelemetryData(), null!);

        Assert.True((await cameraService.GetAcsCamerasAsync(CancellationToken.None)).IsApiOffline);
        var second = await cameraService.GetAcsCamerasAsync(CancellationToken.None);
        Assert.False(second.IsApiOffline);
        Assert.Equal("Gate camera", second.ResponseData.Single().Name);
    }

    [Fact]
    public async Task VehicleComponent_StartWithoutCertificateStopsBeforeSetUp()
    {
        using var stopping = new CancellationTokenSource();
        var lifetime = Fake<IHostApplicationLifetime>.Create((m, _) => m.Name switch
        {
            nameof(IHostApplicationLifetime.StopApplication) => Cancel(stopping),
            "get_" + nameof(IHostApplicationLifetime.ApplicationStopping) => stopping.Token,
            _ => null,
        }, out _);
        var certificates = Fake<ICertificateService>.Create((m, _) =>
            m.Name == nameof(ICertificateService.GetIPAddressesFromCertificate) ? ImmutableList<string>.Empty : null, out _);
        var configurationService = Fake<IConfigurationService>.Create((m, _) =>
            m.Name == nameof(IConfigurationService.ValidateServerConfiguration) ? true : null, out _);
        var componentService = Fake<IComponentService>.Create((m, _) =>
            m.Name == nameof(IComponentService.LicensePlateComponentIsInstalledAsync) ? Task.FromResult(true) : null, out var componentCalls);
        var cameraService = Fake<ICameraService>.Create((_, _) => null, out var cameraCalls);

        var component = new VehicleComponent(new Configuration(), configurationService, NullLogger<VehicleComponent>.Instance,
            certificates, Fake<IServiceHelper>.Create((_, _) => null, out _), componentService,
            Fake<ITelemetryService>.Create((_, _) => null, out _), new TelemetryData(),
            Fake<ILatestEventsService>.Create((_, _) => null, out _), Fake<IWebPageService>.Create((_, _) => null, out _),
            cameraService, lifetime, Fake<IExternalDataService>.Create((_, _) => null, out _),
            Fake<IEndpointRegistrationService>.Create((_, _) => null, out _));
        await component.StartAsync(CancellationToken.None);

        Assert.True(stopping.IsCancellationRequested);
        Assert.Empty(cameraCalls);
        Assert.DoesNotContain(nameof(IComponentService.UninstallLicensePlateComponentAsync), componentCalls);
    }

    [Fact]
    public async Task EventBackgroundService_WaitsAndKeepsRunningWhileStartAndTelemetryFail()
    {
        var subscription = Fake<IEventSubscriptionService>.Create((_, _) => throw new HttpRequestException("network down"), out var subscriptionCalls);
        var telemetry = Fake<ITelemetryService>.Create((_, _) => throw new HttpRequestException("network down"), out _);
        using var service = new EventBackgroundService(new Configuration(), NullLogger<EventBackgroundService>.Instance, subscription,
            Fake<IExternalDataService>.Create((_, _) => null, out _), [], telemetry, new TelemetryData());

        await service.StartAsync(CancellationToken.None);
        await Task.Delay(500);
        try
        {
            Assert.False(service.ExecuteTask!.IsCompleted);
            Assert.Single(subscriptionCalls);
        }
        finally
        {
            await service.StopAsync(CancellationToken.None);
        }
    }

    [Fact]
    public async Task TelemetrySendCycle_WhileErrorsAreRecorded_SendsWithoutFailing()
    {
        var outbox = Directory.CreateTempSubdirectory();
        var previousOutbox = Environment.GetEnvironmentVariable("TELVONEX_TELEMETRY_DIR");
        Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", outbox.FullName);
        try
        {
            var http = Fake<ITelvonexHttpClientFactory>.Create((m, _) => m.Name == nameof(ITelvonexHttpClientFactory.GetAsync)
                ? Task.FromResult("{\"MayShareAnonymousData\":true,\"UserId\":\"user\",\"DeploymentEnvironment\":\"test\"}") : null, out _);
            var telemetryData = new TelemetryData();
            var service = new TelemetryService(new Configuration(), telemetryData, NullLogger<TelemetryService>.Instance, http);
            using var stop = new CancellationTokenSource();
            var recording = Task.Run(() =>
            {
                for (var i = 0; !stop.IsCancellationRequested; i++)
                {
                    telemetryData.AddOrUpdateTelemetryErrors("Device unreachable", $"at Subscribe() line {i % 500}");
                }
            });

            try
            {
                for (var cycle = 0; cycle < 2000; cycle++)
                {
                    await service.SendTelemetryEventsAndExceptionsAsync(CancellationToken.None);
                }
            }
            finally
            {
                stop.Cancel();
            }
            await recording;
        }
        finally
        {
            Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", previousOutbox);
            outbox.Delete(true);
        }
    }

    private static object? Cancel(CancellationTokenSource source)
    {
        source.Cancel();
        return null;
    }

    /// <summary>
    /// An interface fake: each call is recorded, and the answer function's value (or null) is
    /// returned; a null answer gives a completed task, a task of the type's default, or the default.
    /// </summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        private Func<MethodInfo, object?[]?, object?> answer = null!;
        private List<string> calls = null!;

        public static T Create(Func<MethodInfo, object?[]?, object?> answer, out List<string> calls)
        {
            var proxy = DispatchProxy.Create<T, Fake<T>>();
            var fake = (Fake<T>)(object)proxy;
            fake.answer = answer;
            fake.calls = calls = [];
            return proxy;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            lock (calls)
            {
                calls.Add(method!.Name);
            }

            var result = answer(method!, args);
            if (result != null)
            {
                return result;
            }

            var type = method!.ReturnType;
            if (type == typeof(Task))
            {
                return Task.CompletedTask;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var value = DefaultOf(type.GetGenericArguments()[0]);
                return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, [value]);
            }

            return DefaultOf(type);
        }

        private static object? DefaultOf(Type type) => type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
    }
}
