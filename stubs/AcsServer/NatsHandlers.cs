// Stands in for the ACS server's NATS services used by the audio component: database user and
// databases (each component gets "<componentId>_<name>" databases owned by the configured user),
// component triggers, and the streaming-profile targets of the audio manager.
using System.Text.RegularExpressions;
using Npgsql;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.AddTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.GetTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.RemoveTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.UpdateTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.GetTrigger.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.GetTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListGroups.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListGroups.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListInstances.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListInstances.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListTriggers.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListTriggers.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterGroup.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterGroup.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterTrigger.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterGroup.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterGroup.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterTrigger.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UpdateTrigger.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UpdateTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace AcsServer;

public static partial class NatsHandlers
{
    private static ReplyStatusV1 Ok => new() { StatusCode = ReplyStatusCode.Ok, StatusMessage = "OK" };

    private static ReplyStatusV1 Status(int code, string message) => new() { StatusCode = code, StatusMessage = message };

    public static async Task<List<IAsyncDisposable>> SubscribeAllAsync(IOwnerClient owner, AcsState store, StubOptions options, ILogger log)
    {
        var subscriptions = new List<IAsyncDisposable>();
        async Task Answer<TChannel, TRequest, TReply>(Func<TRequest, Task<TReply>> handle)
        {
            subscriptions.Add(await owner.GetSubscriber<TChannel>().SubscribeAsync(new Handler<TChannel, TRequest, TReply>(request =>
            {
                log.LogInformation("NATS {Request}", typeof(TRequest).Name);
                return handle(request);
            })));
        }

        await Answer<IUserManagementRequestsChannel, GetUserDataRequest, GetUserDataReply>(request => GetUserDataAsync(options, request));
        await Answer<IUserManagementRequestsChannel, CreateDatabaseRequest, CreateDatabaseReply>(request => CreateDatabaseAsync(options, request));

        await Answer<IListGroupsRequestsChannelV1, ListGroupsRequestV1, ListGroupsResponseV1>(request => Task.FromResult(new ListGroupsResponseV1
        {
            ReplyStatus = Ok,
            Groups = store.Groups.Values.Where(group => group.ComponentId == request.ComponentId).ToList(),
        }));
        await Answer<IRegisterGroupRequestsChannelV1, RegisterGroupRequestV1, RegisterGroupResponseV1>(request =>
        {
            store.Groups[request.GroupId] = new TriggerGroupV1 { ComponentId = request.ComponentId, GroupId = request.GroupId, HelpTopicId = request.HelpTopicId, Names = request.Names, Descriptions = request.Descriptions };
            return Task.FromResult(new RegisterGroupResponseV1 { ReplyStatus = Ok });
        });
        await Answer<IUnregisterGroupRequestsChannelV1, UnregisterGroupRequestV1, UnregisterGroupResponseV1>(request =>
            Task.FromResult(new UnregisterGroupResponseV1 { ReplyStatus = store.Groups.TryRemove(request.GroupId, out _) ? Ok : Status(ReplyStatusCode.NotFound, "No such group") }));
        await Answer<IListTriggersRequestsChannelV1, ListTriggersRequestV1, ListTriggersResponseV1>(request => Task.FromResult(new ListTriggersResponseV1
        {
            ReplyStatus = Ok,
            Triggers = store.Triggers.Values.Where(trigger => trigger.ComponentId == request.ComponentId).ToList(),
        }));
        await Answer<IGetTriggerRequestsChannelV1, GetTriggerRequestV1, GetTriggerResponseV1>(request => Task.FromResult(store.Triggers.TryGetValue(request.TriggerId, out var trigger)
            ? new GetTriggerResponseV1 { ReplyStatus = Ok, Trigger = trigger }
            : new GetTriggerResponseV1 { ReplyStatus = Status(ReplyStatusCode.NotFound, "No such trigger") }));
        await Answer<IRegisterTriggerRequestsChannelV1, RegisterTriggerRequestV1, RegisterTriggerResponseV1>(request =>
        {
            if (!store.Groups.ContainsKey(request.GroupId))
            {
                return Task.FromResult(new RegisterTriggerResponseV1 { ReplyStatus = Status(ReplyStatusCode.BadRequest, "Unknown group " + request.GroupId) });
            }

            store.Triggers[request.TriggerId] = new TriggerV1 { ComponentId = request.ComponentId, GroupId = request.GroupId, TriggerId = request.TriggerId, Names = request.Names, Parameters = request.Parameters };
            return Task.FromResult(new RegisterTriggerResponseV1 { ReplyStatus = Ok });
        });
        await Answer<IUpdateTriggerRequestsChannelV1, UpdateTriggerRequestV1, UpdateTriggerResponseV1>(request =>
        {
            if (!store.Triggers.ContainsKey(request.TriggerId))
            {
                return Task.FromResult(new UpdateTriggerResponseV1 { ReplyStatus = Status(ReplyStatusCode.NotFound, "No such trigger") });
            }

            store.Triggers[request.TriggerId] = new TriggerV1 { ComponentId = request.ComponentId, GroupId = request.GroupId, TriggerId = request.TriggerId, Names = request.Names, Parameters = request.Parameters };
            return Task.FromResult(new UpdateTriggerResponseV1 { ReplyStatus = Ok });
        });
        await Answer<IUnregisterTriggerRequestsChannelV1, UnregisterTriggerRequestV1, UnregisterTriggerResponseV1>(request =>
            Task.FromResult(new UnregisterTriggerResponseV1 { ReplyStatus = store.Triggers.TryRemove(request.TriggerId, out _) ? Ok : Status(ReplyStatusCode.NotFound, "No such trigger") }));
        await Answer<IListInstancesRequestsChannelV1, ListInstancesRequestV1, ListInstancesResponseV1>(request => Task.FromResult(new ListInstancesResponseV1
        {
            ReplyStatus = Ok,
            Instances = store.Instances.Values.Where(instance => instance.ComponentId == request.ComponentId).ToList(),
        }));
        subscriptions.Add(await owner.GetSubscriber<IFireInstancesCommandsChannelV1>().SubscribeAsync(new Listener<IFireInstancesCommandsChannelV1, FireInstancesCommandV1>(command =>
        {
            log.LogInformation("Trigger {TriggerId} instances {Instances}: {Activity}", command.TriggerId, string.Join(",", command.InstanceIds), command.Activity);
            store.Fired.Enqueue(command);
        })));

        await Answer<IAudioManagerTargetsRequestsChannelV1, GetAudioManagerTargetsRequestV1, GetAudioManagerTargetsReplyV1>(request =>
        {
            var all = store.Targets.Values.OrderBy(target => target.TargetId).ToList();
            if (request.Range is null || request.Range.StartIndex < 0 || request.Range.NumberOfElements <= 0)
            {
                return Task.FromResult(new GetAudioManagerTargetsReplyV1 { ReplyStatus = new AudioManagerTargetReplyStatusV1 { StatusCode = AudioManagerTargetReplyStatusCodeV1.InvalidRequest, StatusMessage = "Invalid range" } });
            }

            if (all.Count == 0)
            {
                return Task.FromResult(new GetAudioManagerTargetsReplyV1 { ReplyStatus = new AudioManagerTargetReplyStatusV1 { StatusCode = AudioManagerTargetReplyStatusCodeV1.NotFound, StatusMessage = "No targets" } });
            }

            var page = all.Skip(request.Range.StartIndex).Take(request.Range.NumberOfElements).ToList();
            return Task.FromResult(new GetAudioManagerTargetsReplyV1
            {
                ReplyStatus = new AudioManagerTargetReplyStatusV1 { StatusCode = AudioManagerTargetReplyStatusCodeV1.Ok },
                Targets = page,
                ContainsLastTarget = request.Range.StartIndex + page.Count >= all.Count,
            });
        });
        await Answer<IAudioManagerTargetsRequestsChannelV1, AddAudioManagerTargetsRequestV1, AddAudioManagerTargetsReplyV1>(request =>
        {
            var duplicate = request.Targets.FirstOrDefault(target => store.Targets.ContainsKey(target.TargetId));
            if (duplicate is not null)
            {
                return Task.FromResult(new AddAudioManagerTargetsReplyV1 { ReplyStatus = new AudioManagerTargetReplyStatusV1 { StatusCode = AudioManagerTargetReplyStatusCodeV1.InvalidRequest, StatusMessage = "Target exists: " + duplicate.TargetId } });
            }

            foreach (var target in request.Targets)
            {
                store.Targets[target.TargetId] = target;
            }

            return Task.FromResult(new AddAudioManagerTargetsReplyV1 { ReplyStatus = new AudioManagerTargetReplyStatusV1 { StatusCode = AudioManagerTargetReplyStatusCodeV1.Ok } });
        });
        await Answer<IAudioManagerTargetsRequestsChannelV1, UpdateAudioManagerTargetsRequestV1, UpdateAudioManagerTargetsReplyV1>(request =>
        {
            if (request.Targets.Any(target => !store.Targets.ContainsKey(target.TargetId)))
            {
                return Task.FromResult(new UpdateAudioManagerTargetsReplyV1 { ReplyStatus = new AudioManagerTargetReplyStatusV1 { StatusCode = AudioManagerTargetReplyStatusCodeV1.NotFound, StatusMessage = "Unknown target" } });
            }

            foreach (var target in request.Targets)
            {
                store.Targets[target.TargetId] = new AudioManagerTargetV1 { TargetId = target.TargetId, NiceName = target.NiceName, MicrophoneEnabled = target.MicrophoneEnabled, Type = target.Type, AudioSourceId = target.AudioSourceId };
            }

            return Task.FromResult(new UpdateAudioManagerTargetsReplyV1 { ReplyStatus = new AudioManagerTargetReplyStatusV1 { StatusCode = AudioManagerTargetReplyStatusCodeV1.Ok } });
        });
        await Answer<IAudioManagerTargetsRequestsChannelV1, RemoveAudioManagerTargetsRequestV1, RemoveAudioManagerTargetsReplyV1>(request =>
        {
            // No ids: every target goes.
            foreach (var id in request.TargetIds ?? store.Targets.Keys.ToList())
            {
                store.Targets.TryRemove(id, out _);
            }

            return Task.FromResult(new RemoveAudioManagerTargetsReplyV1 { ReplyStatus = new AudioManagerTargetReplyStatusV1 { StatusCode = AudioManagerTargetReplyStatusCodeV1.Ok } });
        });
        return subscriptions;
    }

    private static async Task<GetUserDataReply> GetUserDataAsync(StubOptions options, GetUserDataRequest request)
    {
        var builder = new NpgsqlConnectionStringBuilder(options.Pg);
        await using var connection = new NpgsqlConnection(options.Pg);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand("SELECT datname FROM pg_database WHERE datname LIKE @prefix ORDER BY datname", connection);
        command.Parameters.AddWithValue("prefix", request.ComponentId + "\\_%");
        var databases = new List<DatabaseEntry>();
        await using (var reader = await command.ExecuteReaderAsync())
        {
            while (await reader.ReadAsync())
            {
                var fullName = reader.GetString(0);
                databases.Add(new DatabaseEntry { FullName = fullName, Name = fullName[(request.ComponentId.Length + 1)..] });
            }
        }

        return new GetUserDataReply
        {
            Host = builder.Host ?? "127.0.0.1",
            Port = builder.Port,
            Username = builder.Username ?? "",
            Password = builder.Password ?? "",
            DefaultTableName = "postgres",
            Databases = databases,
            ReplyStatus = Ok,
        };
    }

    private static async Task<CreateDatabaseReply> CreateDatabaseAsync(StubOptions options, CreateDatabaseRequest request)
    {
        var fullName = request.ComponentId + "_" + request.DatabaseName;
        // An identifier can't be a parameter: only plain lower-case names are created.
        if (!DatabaseName().IsMatch(fullName))
        {
            return new CreateDatabaseReply { ReplyStatus = Status(ReplyStatusCode.BadRequest, "Invalid database name " + fullName) };
        }

        await using var connection = new NpgsqlConnection(options.Pg);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand($"CREATE DATABASE \"{fullName}\"", connection);
        await command.ExecuteNonQueryAsync();
        return new CreateDatabaseReply { FullName = fullName, ReplyStatus = Ok };
    }

    [GeneratedRegex("^[a-z][a-z0-9_]{0,62}$")]
    private static partial Regex DatabaseName();

    private sealed class Handler<TChannel, TRequest, TReply>(Func<TRequest, Task<TReply>> handle) : IRequestHandler<TChannel, TRequest, TReply>
    {
        public Task<TReply> HandleRequestAsync(TRequest request, CancellationToken ct) => handle(request);
    }

    private sealed class Listener<TChannel, TMessage>(Action<TMessage> handle) : IMessageHandler<TChannel, TMessage>
    {
        public Task HandleMessageAsync(TMessage message, CancellationToken ct)
        {
            handle(message);
            return Task.CompletedTask;
        }
    }
}
