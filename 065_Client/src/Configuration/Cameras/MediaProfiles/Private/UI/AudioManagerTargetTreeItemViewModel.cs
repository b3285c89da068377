/*
 * Turns a flat list of audio manager target DTOs into a tree of view-model nodes. BuildTree keys
 * each DTO by server id and id, attaches the child ids listed in each DTO to their parent on the
 * same server, and returns the parentless nodes, expanded. GetFilterableObjects gathers name,
 * model and MAC address from the node, its ancestors and its descendants, so filter text can match
 * through related nodes.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.AudioManager.Dtos;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI;

internal class AudioManagerTargetTreeItemViewModel : Notifier, IFilterable
{
    public AudioManagerTargetTreeItemViewModel(AudioManagerTargetDto target)
    {
        Id = target.Id;
        ServerId = target.ServerId;
        Name = target.NiceName;
        Type = target.Type;
        // Null Model and MacAddress become empty strings so the filter values never contain null.
        Model = target.Model ?? string.Empty;
        MacAddress = target.MacAddress ?? string.Empty;

        Children = new ObservableCollection<AudioManagerTargetTreeItemViewModel>();
    }

    #region Properties

    public int Id { get; }

    public Guid ServerId { get; }

    public string Name { get; }

    public AudioManagerTargetType Type { get; }

    public string Model { get; }

    public string MacAddress { get; }

    public bool IsExpanded
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public AudioManagerTargetTreeItemViewModel? Parent { get; private set; }

    public ObservableCollection<AudioManagerTargetTreeItemViewModel> Children { get; }

    #endregion
    #region Methods

    public static IReadOnlyList<AudioManagerTargetTreeItemViewModel> BuildTree(IReadOnlyList<AudioManagerTargetDto>? targets)
    {
        if (targets is null || targets.Count == 0)
        {
            return Array.Empty<AudioManagerTargetTreeItemViewModel>();
        }
        
        // Keying on the pair lets ids repeat across servers; two DTOs with the same pair make
        // ToDictionary throw.
        var nodes = targets.ToDictionary(
            t => (t.ServerId, t.Id), 
            t => new AudioManagerTargetTreeItemViewModel(t));

        foreach (var target in targets)
        {
            if (target.Children is null)
            {
                continue;
            }
            
            foreach (var childId in target.Children) 
            {
                // Child ids with no DTO on the same server are skipped.
                if (!nodes.TryGetValue((target.ServerId, childId), out var childNode)) 
                {
                    continue;
                }
                
                // A child listed under two parents is added to both Children collections, but
                // Parent holds the last one.
                childNode.Parent = nodes[(target.ServerId, target.Id)];
                nodes[(target.ServerId, target.Id)].Children.Add(childNode);
            }
        }
        
        // A node whose listed parent was found never appears here, even inside a cycle.
        var topLevelNodes = nodes.Values.Where(vm => vm.Parent is null).ToList();

        foreach (var node in topLevelNodes)
        {
            node.IsExpanded = true;
        }

        return topLevelNodes;
    }

    #endregion
    #region IFilterable

    public object[] GetFilterableObjects()
    {
        var values = new List<object>()
        {
            Name,
            Model,
            MacAddress
        };
        
        // Include parent values to support filtering by parent properties
        var parentTarget = Parent;
        while (parentTarget != null)
        {
            values.AddRange([parentTarget.Name, parentTarget.Model, parentTarget.MacAddress]);
            parentTarget = parentTarget.Parent;
        }

        foreach (var childItem in Children)
        {
            // Each child's values also include its own ancestor chain, which contains this node.
            values.AddRange(childItem.GetFilterableObjects());
        }

        return values.ToArray();
    }

    #endregion
}
