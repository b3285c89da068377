/*
 * Immutable pairing of a job's Guid handle with its pipe input, both fixed at construction.
 */
using System;

namespace Client.Application.Tasks
{
    public class InitializedClientJob
    {
        public InitializedClientJob(Guid handle, object pipeInput)
        {
            Handle = handle;
            PipeInput = pipeInput;
        }
        public Guid Handle { get; }
        public object PipeInput { get; }
    }
}
