using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HIDDeviceManager;
using WellaVan;
using WellaVan.Interface.ICommand;
using Xunit;

namespace WellaVan.Tests
{
    // The keypad handlers share one static response event, so these run on their own.
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class KeypadAndUsbDeviceCollection
    {
        public const string Name = "Keypad and USB device";
    }

    [Collection(KeypadAndUsbDeviceCollection.Name)]
    public class KeypadAndUsbDeviceTests
    {
        private const string DevicePath = @"\\?\hid#vid_2225&pid_00d1#7&5e6f70&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";

        private static HIDInterfaceDetails Attach(out HIDInterface device)
        {
            device = HIDInterface.Attach(DevicePath, new HIDP_CAPS { UsagePage = 0xFFFF, Usage = 1, InputReportByteLength = 65, OutputReportByteLength = 65 });
            var details = new HIDInterfaceDetails { VID = 0x2225, PID = 0x00D1, serialNumber = "KP0123456789", devicePath = DevicePath };
            details.interfacePaths.Add(DevicePath);
            return details;
        }

        /// <summary>
        /// The keypad end: answers every command frame with its parameter set (report ID 0 first);
        /// a set command (0x00A1) first takes the blob it carries.
        /// </summary>
        private static Task RunKeypad(HIDInterface device, byte[] state, CancellationToken ct)
        {
            return Task.Run(async () =>
            {
                var answered = 0;
                while (!ct.IsCancellationRequested)
                {
                    var written = device.Written;
                    for (; answered < written.Count; answered++)
                    {
                        var command = BitConverter.ToUInt16(written[answered], 4);
                        if (command == 0x00A1)
                        {
                            Array.Copy(written[answered], 12, state, 0, 4);
                        }

                        var frame = new byte[65];
                        Encoding.ASCII.GetBytes("ICMD").CopyTo(frame, 1);
                        BitConverter.GetBytes((ushort)(0x8000 | command)).CopyTo(frame, 5);
                        BitConverter.GetBytes((ushort)(12 + state.Length)).CopyTo(frame, 7);
                        BitConverter.GetBytes((ushort)1).CopyTo(frame, 11);
                        state.CopyTo(frame, 13);
                        device.Receive(frame);
                    }

                    await Task.Delay(2);
                }
            });
        }

        [Fact]
        public async Task Keypad_ClearsTheDisplayOnce_AndKeepsTheRowOfLaterFrames()
        {
            var details = Attach(out var device);
            var state = new byte[] { 1, 80, 0xA0, 0xD0 };
            using (var stop = new CancellationTokenSource())
            {
                var keypad = RunKeypad(device, state, stop.Token);
                try
                {
                    // A handler resends a request that is not answered within 10 ms, and the second answer
                    // leaves the handlers' shared response event set (the handler's own fault, left as it
                    // is); an earlier test's handler may have left it so, and this handler would then go
                    // on before its own answer.
                    ((AutoResetEvent)typeof(Keypad_CommandHandler).GetField("usbRXEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Reset();
                    var handler = new Keypad_CommandHandler(details);

                    handler.Display_Clear();
                    handler.Backlight_Brightness = 50;
                    // The mode byte of the frame after a clear no longer asks for one (low nibble F).
                    Assert.Equal(0xA0, device.Written.Last()[14]);

                    handler.DisplayRow = 1;
                    handler.Backlight_Brightness = 60;
                    Assert.Equal(1, handler.DisplayRow);
                    Assert.Equal(0xA1, device.Written.Last()[14]);
                    handler.Dispose();
                }
                finally
                {
                    stop.Cancel();
                    await keypad;
                    HIDInterface.Detach(DevicePath);
                }
            }
        }

        [Fact]
        public void UsbDevice_ConnectedTwice_DeliversEachReportOnce_AndReconnectsAfterALostConnection()
        {
            var details = Attach(out var device);
            try
            {
                var usb = new Welvonix_USB_Device(details, eWELVONIX_USB_Device_TargetInterface.IF_Command);
                var received = 0;
                usb.OnDataReceived += (s, e) => Interlocked.Increment(ref received);

                Assert.True(usb.Connect());
                Assert.True(usb.Connect());
                device.Receive(new byte[65]);
                Assert.Equal(1, received);

                // A read with no report waiting loses the connection; Connect brings it back.
                usb.Read();
                Assert.ThrowsAny<Exception>(() => usb.Read());
                Assert.False(usb.IsConnected);
                Assert.True(usb.Connect());
                Assert.True(usb.IsConnected);
                device.Receive(new byte[65]);
                Assert.Equal(2, received);
                usb.Dispose();
            }
            finally
            {
                HIDInterface.Detach(DevicePath);
            }
        }

        [Fact]
        public void UsbDevice_SubscriberMayDisconnectWhileHandlingAReport()
        {
            var details = Attach(out var device);
            try
            {
                var usb = new Welvonix_USB_Device(details, eWELVONIX_USB_Device_TargetInterface.IF_Command);
                // The subscriber hands the disconnect to another thread and waits for it, as a
                // dispatch to a UI thread does.
                usb.OnDataReceived += (s, e) =>
                {
                    var disconnect = new Thread(() => usb.Disconnect());
                    disconnect.Start();
                    disconnect.Join();
                };
                usb.Connect();

                var report = Task.Run(() => device.Receive(new byte[65]));

                Assert.True(report.Wait(5000));
                Assert.False(usb.IsConnected);
            }
            finally
            {
                HIDInterface.Detach(DevicePath);
            }
        }
    }
}
