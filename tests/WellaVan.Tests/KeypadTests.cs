using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HIDDeviceManager;
using WellaVan;
using WellaVan.Interface.ICommand;
using Xunit;

namespace WellaVan.Tests
{
    [Collection(KeypadAndUsbDeviceCollection.Name)]
    public class KeypadTests
    {
        private const string KeypadPath = @"\\?\hid#vid_2225&pid_00d1#7&1a2b3c&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";

        /// <summary>
        /// A parameter frame as the keypad sends it: "ICMD", ACK command, length (header + blob),
        /// index 0, count 1, then the blob LED state, brightness, device mode.
        /// </summary>
        private static byte[] AckFrame(ushort command, byte[] blob)
        {
            var frame = new byte[64];
            Encoding.ASCII.GetBytes("ICMD").CopyTo(frame, 0);
            BitConverter.GetBytes((ushort)(0x8000 | command)).CopyTo(frame, 4);
            BitConverter.GetBytes((ushort)(12 + blob.Length)).CopyTo(frame, 6);
            BitConverter.GetBytes((ushort)0).CopyTo(frame, 8);
            BitConverter.GetBytes((ushort)1).CopyTo(frame, 10);
            blob.CopyTo(frame, 12);
            return frame;
        }

        /// <summary>
        /// The keypad end of the wire: answers every command frame with its parameter set; a set
        /// command (0x00A1) first takes the blob it carries.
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
                        var frame = written[answered];
                        var command = BitConverter.ToUInt16(frame, 4);
                        if (command == 0x00A1)
                        {
                            Array.Copy(frame, 12, state, 0, 4);
                        }

                        device.Receive(new byte[] { 0 }.Concat(AckFrame(command, state)).ToArray());
                    }

                    await Task.Delay(2);
                }
            });
        }

        [Fact]
        public async Task KeypadHandler_ReadsTheKeypadsParameters_AndSwitchesTheBacklight()
        {
            var device = HIDInterface.Attach(KeypadPath, new HIDP_CAPS { UsagePage = 0xFFFF, Usage = 1, InputReportByteLength = 65, OutputReportByteLength = 65 });
            var state = new byte[] { 1, 80, 0xA0, 0xD0 };
            using (var stop = new CancellationTokenSource())
            {
                var keypad = RunKeypad(device, state, stop.Token);
                try
                {
                    var details = new HIDInterfaceDetails { VID = 0x2225, PID = 0x00D1, serialNumber = "KP0123456789", devicePath = KeypadPath };
                    details.interfacePaths.Add(KeypadPath);

                    var handler = new Keypad_CommandHandler(details);

                    Assert.True(handler.IsConnected);
                    Assert.Equal(eDeviceType.Keypad, handler.TargetDevice);
                    Assert.True(handler.Backlight_Enabled);
                    Assert.Equal(80, handler.Backlight_Brightness);
                    Assert.Equal(eDisplayRom.ROM_A, handler.ROM);

                    handler.Backlight_Enabled = false;

                    Assert.False(handler.Backlight_Enabled);
                    // The keypad end takes the set frame on its own task.
                    SpinWait.SpinUntil(() => state[0] == 0, 5000);
                    Assert.Equal(0, state[0]);
                    Assert.Equal("ICMD", Encoding.ASCII.GetString(device.Written.Last(), 0, 4));
                    handler.Dispose();
                }
                finally
                {
                    stop.Cancel();
                    await keypad;
                    HIDInterface.Detach(KeypadPath);
                }
            }
        }

        [Fact]
        public void Parse_AcceptsOnlyAckedSingleParameterFrames_AndTellsDevicesApart()
        {
            var keypad = Mavic_Parameter_Mapper.Parse(AckFrame(0x00A0, new byte[] { 0, 10, 0xB1, 0xD1, 40 }));
            var joystick = Mavic_Parameter_Mapper.Parse(AckFrame(0x00A0, new byte[] { 1, 2, 0x00, 0x21 }));

            var nak = AckFrame(0x00A0, new byte[] { 1, 2, 0xA0, 0xD0 });
            BitConverter.GetBytes((ushort)0x40A0).CopyTo(nak, 4);
            var notParameter = AckFrame(0x00A0, new byte[] { 1, 2, 0xA0, 0xD0 });
            BitConverter.GetBytes((ushort)2).CopyTo(notParameter, 10);

            var keypadParameter = Assert.IsType<Mavic_KeypadParameter>(keypad);
            Assert.False(keypadParameter.LEDState);
            Assert.Equal(eDisplayRom.ROM_B, keypadParameter.ROM);
            Assert.Equal(1, keypadParameter.DisplayRow);
            Assert.True(keypadParameter.DisplayEnabled);
            Assert.Equal(eDeviceType.Jogdial, Assert.IsType<Mavic_ComboJoystickParameter>(joystick).Target);
            Assert.Null(Mavic_Parameter_Mapper.Parse(nak));
            Assert.Null(Mavic_Parameter_Mapper.Parse(notParameter));
            Assert.Null(Mavic_Parameter_Mapper.Parse(new byte[] { 1, 2, 3 }));
        }
    }
}
