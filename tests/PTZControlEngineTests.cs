/*
 * Checks the per-channel PTZ engine and the HS engine against XSStreamPlayLib.dll's call journal.
 * The first class covers start/stop codes, preset bookkeeping, coordinate commands whose values
 * travel in the speed argument, serial sending and locking. The second class logs two devices in
 * by IP. A command naming a logged-in IP goes to that login, one naming an unknown IP sends
 * nothing, and one without an IP goes to the login the previous command used.
 */
using System;
using System.Drawing;
using Xunit;

namespace DorriRo.Video.SDK.Tests
{
    public class PTZControlEngineTests
    {
        private const string Lib = "XSStreamPlayLib.dll";

        [Fact]
        public void EachStartStopPair_SendsOneCode_StopFlagFalseThenTrue()
        {
            // Diagonal codes here are 0x14 left-up, 0x15 left-down, 0x16 right-up and 0x17
            // right-down, an order unlike the other engines' tables.
            var pairs = new (Action<int> start, Action<int> stop, int code)[]
            {
                (PTZControlEngine.IncZOOM, PTZControlEngine.IncZOOMStop, 9), (PTZControlEngine.DecZOOM, PTZControlEngine.DecZOOMStop, 10),
                (PTZControlEngine.IncIRIS, PTZControlEngine.IncIRISStop, 7), (PTZControlEngine.DecIRIS, PTZControlEngine.DecIRISStop, 8),
                (PTZControlEngine.IncFocus, PTZControlEngine.IncFocusStop, 5), (PTZControlEngine.DecFocus, PTZControlEngine.DecFocusStop, 6),
                (PTZControlEngine.TurnLeft, PTZControlEngine.StopTurnLeft, 3), (PTZControlEngine.TurnRight, PTZControlEngine.StopTurnRight, 4),
                (PTZControlEngine.TurnUp, PTZControlEngine.StopTurnUp, 1), (PTZControlEngine.TurnDown, PTZControlEngine.StopTurnDown, 2),
                (PTZControlEngine.TurnLeftUp, PTZControlEngine.StopTurnLeftUp, 0x14), (PTZControlEngine.TurnLeftDown, PTZControlEngine.StopTurnLeftDown, 0x15),
                (PTZControlEngine.TurnRightUp, PTZControlEngine.StopTurnRightUp, 0x16), (PTZControlEngine.TurnRightDown, PTZControlEngine.StopTurnRightDown, 0x17),
                (PTZControlEngine.StartAutoTurn, PTZControlEngine.StopAutoTurn, 15), (PTZControlEngine.StartRainWash, PTZControlEngine.StopRainWash, 12),
                (PTZControlEngine.StartLight, PTZControlEngine.StopLight, 11), (PTZControlEngine.StartWed, PTZControlEngine.StopWed, 13),
            };
            foreach (var (start, stop, code) in pairs)
            {
                Journal.Reset(Lib);
                start(31);
                stop(31);
                // Start sends flag 0 and stop sends flag 1, each with the global speed for channel
                // 31.
                Assert.Equal($"nvs_controlCameraSpeed 31 {code} 0 {PTZControlEngine.nGlbSpeed}\nnvs_controlCameraSpeed 31 {code} 1 {PTZControlEngine.nGlbSpeed}\n", Journal.Calls(Lib));
            }
        }

        [Fact]
        public void Presets_SetGoDelete()
        {
            // Going to an unset preset fails. Presets are kept per channel and number, so preset 4
            // stays unknown on channel 33 after being set on 32, and a second delete fails.
            Assert.False(PTZControlEngine.Go2Preset(32, 4));
            Assert.True(PTZControlEngine.SetPreset(32, 4));
            Assert.True(PTZControlEngine.Go2Preset(32, 4));
            Assert.False(PTZControlEngine.Go2Preset(33, 4));
            Assert.True(PTZControlEngine.DeletePreset(32, 4));
            Assert.False(PTZControlEngine.Go2Preset(32, 4));
            Assert.False(PTZControlEngine.DeletePreset(32, 4));
        }

        [Fact]
        public void EnlargeLinkageAnd3DZoom_PackCoordinatesIntoTheSpeed()
        {
            Journal.Reset(Lib);
            // The same call must send code 26 for a rectangle at origin X 0 but code 27 when
            // origin X equals the width 800. Each expected speed is an exact fixed word.
            PTZControlEngine.StartElectronicsEnlarge(34, 0, 0, 800, 600, 200, 150, 400, 300);
            PTZControlEngine.StartElectronicsEnlarge(34, 800, 0, 800, 600, 200, 150, 400, 300);
            // Gun-ball linkage sends code 24 and 3D zoom sends code 25, each with state 0.
            PTZControlEngine.PZTByGunBallLinkage(34, 320, 240, 640, 480);
            PTZControlEngine.ZoomBy3D(34, new Point(100, 200), new Point(300, 400), 640, 480, 1280, 960);
            Assert.Equal("nvs_controlCameraSpeed 34 26 0 " + 0x7F7F3F3F + "\n" +
                         "nvs_controlCameraSpeed 34 27 0 " + 0x7F7F + "\n" +
                         "nvs_controlCameraSpeed 34 24 0 " + 0x60803040 + "\n" +
                         "nvs_controlCameraSpeed 34 25 0 " + 0x281E140A + "\n", Journal.Calls(Lib));

            Journal.Reset(Lib);
            // A width of 2560 with zero sizes must throw OverflowException before anything is
            // sent, so the journal stays empty.
            Assert.Throws<OverflowException>(() => PTZControlEngine.ZoomBy3D(34, new Point(0, 0), new Point(0, 0), 2560, 0, 0, 0));
            Assert.Equal("", Journal.Calls(Lib));
        }

        [Fact]
        public void SerialSend_AndLockUnlock()
        {
            Journal.Reset(Lib);
            // The bytes are logged as lowercase hex with no separators, followed by 0.
            Assert.True(PTZControlEngine.SerialSend(35, new byte[] { 0xff, 0x01, 0x0a }));
            // Lock and unlock are sent as plain camera commands 16 and 17 with the global speed.
            PTZControlEngine.Lock(35);
            PTZControlEngine.Unlock(35);
            Assert.Equal($"nvs_serialSend 35 ff010a 0\nnvs_controlCameraSpeed 35 16 0 {PTZControlEngine.nGlbSpeed}\n" +
                         $"nvs_controlCameraSpeed 35 17 0 {PTZControlEngine.nGlbSpeed}\n", Journal.Calls(Lib));
        }
    }

    public class PTZControlEngine4HSTests : IDisposable
    {
        private const string Lib = "XSStreamPlayLib.dll";

        /// <summary>
        /// xUnit disposes the class after each test, so the logins made in a test are disconnected
        /// when it ends.
        /// </summary>
        public void Dispose()
        {
            StreamPlayEngine4HS.Disconnect();
        }

        [Fact]
        public void Commands_GoToTheLoginOfTheIpGiven_OrOfTheLastOne()
        {
            // a and b are the login handles that the expected lines must carry.
            int a = StreamPlayEngine4HS.Connect2HS("127.0.0.1", 8000, "admin", "key");
            int b = StreamPlayEngine4HS.Connect2HS("127.0.0.4", 8000, "admin", "key");
            int s = PTZControlEngine4HS.nGlbSpeed;
            Journal.Reset(Lib);
            PTZControlEngine4HS.TurnLeft("127.0.0.1", 2);
            PTZControlEngine4HS.StopTurnLeft("127.0.0.9", 2);
            PTZControlEngine4HS.IncZOOM(2);
            PTZControlEngine4HS.IncFocus("127.0.0.4", 3);
            PTZControlEngine4HS.StartRainWash(3);
            // The channel appears both after the login handle and again at the end of each line.
            Assert.Equal($"nvs_controlCameraSpeedByDVR {a} 2 3 0 {s} 2\nnvs_controlCameraSpeedByDVR {a} 2 9 0 {s} 2\n" +
                         $"nvs_controlCameraSpeedByDVR {b} 3 5 0 {s} 3\nnvs_controlCameraSpeedByDVR {b} 3 12 0 {s} 3\n", Journal.Calls(Lib));
        }

        [Fact]
        public void Presets_GoToTheLoginOfTheIpGiven()
        {
            int a = StreamPlayEngine4HS.Connect2HS("127.0.0.1", 8000, "admin", "key");
            Journal.Reset(Lib);
            PTZControlEngine4HS.SetPreset("127.0.0.1", 2, 6);
            PTZControlEngine4HS.Go2Preset("127.0.0.1", 2, 6);
            PTZControlEngine4HS.Go2Preset("127.0.0.9", 2, 6);
            Assert.Equal($"nvs_presetPTZByDVR {a} 2 1 6\nnvs_presetPTZByDVR {a} 2 3 6\n", Journal.Calls(Lib));
        }
    }
}
