// Stands in for HIDDeviceManager.HIDInterface, the USB HID access library of the keypad/joystick driver
// (Win32 HID/SetupAPI calls, not to be had here). Compiled into WellaVan (075_WellaVan), whose
// HIDP_CAPS and HIDInterfaceDetails it uses. No HID hardware is attached here: a device exists only
// once a host attaches one with Attach; its writes are kept and its input reports are fed in by Receive.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using WellaVan;

namespace HIDDeviceManager
{
    public class HIDInterface
    {
        private static readonly ConcurrentDictionary<string, HIDInterface> AttachedDevices = new ConcurrentDictionary<string, HIDInterface>(StringComparer.OrdinalIgnoreCase);

        private readonly object inputLock = new object();

        private readonly Queue<byte[]> input = new Queue<byte[]>();

        private readonly List<byte[]> written = new List<byte[]>();

        private readonly HIDInterface attached;

        public delegate void dataReceivedEvent(byte[] message);

        public event dataReceivedEvent dataReceived;

        private HIDInterface(string devicePath, HIDP_CAPS capabilities)
        {
            this.capabilities = capabilities;
            this.productInfo = new HIDInterfaceDetails { devicePath = devicePath, IN_reportByteLength = capabilities.InputReportByteLength, OUT_reportByteLength = capabilities.OutputReportByteLength };
            this.deviceConnected = true;
        }

        /// <summary>
        /// Opens the interface at the path; not connected when no device is attached there.
        /// </summary>
        public HIDInterface(string devicePath, bool useAsyncReads)
        {
            if (AttachedDevices.TryGetValue(devicePath, out this.attached))
            {
                this.capabilities = this.attached.capabilities;
                this.productInfo = new HIDInterfaceDetails { devicePath = devicePath, IN_reportByteLength = this.capabilities.InputReportByteLength, OUT_reportByteLength = this.capabilities.OutputReportByteLength };
                this.deviceConnected = true;
                this.attached.dataReceived += this.Forward;
            }
            else
            {
                this.productInfo = new HIDInterfaceDetails { devicePath = devicePath };
            }
        }

        public HIDP_CAPS capabilities;

        public HIDInterfaceDetails productInfo;

        public bool deviceConnected;

        /// <summary>
        /// Makes a device present at the path (what plugging it in does) and returns it.
        /// </summary>
        public static HIDInterface Attach(string devicePath, HIDP_CAPS capabilities)
        {
            return AttachedDevices[devicePath] = new HIDInterface(devicePath, capabilities);
        }

        public static void Detach(string devicePath)
        {
            AttachedDevices.TryRemove(devicePath, out _);
        }

        /// <summary>
        /// The capabilities of the interface at the path; an absent device can't be opened.
        /// </summary>
        public static HIDP_CAPS getTargetCapabilities(string devicePath)
        {
            if (!AttachedDevices.TryGetValue(devicePath, out var device))
            {
                throw new InvalidOperationException("Unable to open HID device " + devicePath);
            }

            return device.capabilities;
        }

        /// <summary>
        /// The reports written to an attached device, oldest first.
        /// </summary>
        public IReadOnlyList<byte[]> Written
        {
            get
            {
                lock (this.written)
                {
                    return this.written.ToArray();
                }
            }
        }

        /// <summary>
        /// An input report from the attached device: raised to the subscribers and kept for read.
        /// </summary>
        public void Receive(byte[] report)
        {
            lock (this.inputLock)
            {
                this.input.Enqueue(report);
            }

            this.dataReceived?.Invoke(report);
        }

        public void write(byte[] data)
        {
            var device = this.Device();
            lock (device.written)
            {
                device.written.Add((byte[])data.Clone());
            }
        }

        /// <summary>
        /// The next input report; the device must have one.
        /// </summary>
        public byte[] read()
        {
            var device = this.Device();
            lock (device.inputLock)
            {
                if (device.input.Count == 0)
                {
                    throw new InvalidOperationException("No input report available.");
                }

                return device.input.Dequeue();
            }
        }

        public void close()
        {
            if (this.attached != null)
            {
                this.attached.dataReceived -= this.Forward;
            }

            this.deviceConnected = false;
        }

        private HIDInterface Device()
        {
            if (!this.deviceConnected)
            {
                throw new InvalidOperationException("The HID device is not connected.");
            }

            return this.attached ?? this;
        }

        private void Forward(byte[] report)
        {
            this.dataReceived?.Invoke(report);
        }
    }
}
