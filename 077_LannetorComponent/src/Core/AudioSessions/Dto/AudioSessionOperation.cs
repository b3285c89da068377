/*
 * Kinds of change applied to an audio session: add, update or remove.
 */
namespace Lannetor.Component.Core.AudioSessions.Dto;

public enum AudioSessionOperation
{
    Add,
    Update,
    Remove
}
