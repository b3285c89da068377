/*
 * Pairs a Guid handle with the processor architecture it targets. Both values are set once in the
 * constructor, and the private setters keep them from changing afterwards; two enums list the
 * application kinds and architectures.
 */
using System;


namespace WindowsClientApi.DeviceHandling.Acap
{
    public enum ApplicationTypeDto
    {
        VideoMotionDetection4,
        VideoMotionDetection2,
        Metadata,
        LocalFile,
    }

    public enum ApplicationArchitectureDto
    {
        Any,
        Mips,
        Cris,
        ArmV6,
        ArmV7,
        ArmV7HF,
    }

    public class ApplicationFileHandleDto
    {
        public ApplicationFileHandleDto(ApplicationArchitectureDto architecture, Guid handle)
        {
            Architecture = architecture;
            Handle = handle;
        }

        public ApplicationArchitectureDto Architecture { get; private set; }
        public Guid Handle { get; private set; }
    }
}
