// Stand-in for the SharpDX.DirectInput device types: a device instance, a joystick and its objects and state.
// No device is ever attached here, so opening a joystick fails as DirectInput fails for a device that is not
// registered (DIERR_DEVICENOTREG).
using System;
using System.Collections.Generic;

namespace SharpDX.DirectInput
{
    public class DeviceInstance
    {
        public Guid InstanceGuid { get; set; }

        public Guid ProductGuid { get; set; }

        public string InstanceName { get; set; }

        public string ProductName { get; set; }

        public DeviceType Type { get; set; }
    }

    public struct DeviceObjectId
    {
        public DeviceObjectTypeFlags Flags { get; set; }

        public int InstanceNumber { get; set; }
    }

    public class DeviceObjectInstance
    {
        public DeviceObjectId ObjectId { get; set; }

        public string Name { get; set; }
    }

    public struct InputRange
    {
        public InputRange(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public int Minimum { get; }

        public int Maximum { get; }
    }

    public class ObjectProperties
    {
        public InputRange Range { get; set; }
    }

    public class JoystickState
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Z { get; set; }

        public int RotationX { get; set; }

        public int RotationY { get; set; }

        public int RotationZ { get; set; }

        public bool[] Buttons { get; } = new bool[128];
    }

    public class Joystick : IDisposable
    {
        private const int DeviceNotRegistered = unchecked((int)0x80040154);

        public Joystick(DirectInput directInput, Guid deviceGuid)
        {
            throw new SharpDXException(new Result(DeviceNotRegistered), $"No DirectInput device {deviceGuid}");
        }

        public DeviceInstance Information { get; } = new DeviceInstance();

        public void SetCooperativeLevel(IntPtr windowHandle, CooperativeLevel level)
        {
        }

        public IList<DeviceObjectInstance> GetObjects()
        {
            return new List<DeviceObjectInstance>();
        }

        public ObjectProperties GetObjectPropertiesById(DeviceObjectId objectId)
        {
            return new ObjectProperties();
        }

        public void Acquire()
        {
        }

        public void Unacquire()
        {
        }

        public void Poll()
        {
        }

        public JoystickState GetCurrentState()
        {
            return new JoystickState();
        }

        public void Dispose()
        {
        }
    }
}
