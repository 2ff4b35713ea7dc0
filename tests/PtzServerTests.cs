/*
 * Exercises two static PTZ control classes against native libraries, reading their calls back
 * through Journal under each DLL name. For PTZControlEngine3CtrlService, the constructor connects
 * and then clears the journal, so each test sees only the calls it makes itself. Dispose
 * disconnects and clears the static result callback. Start/stop pairs, presets and locks are
 * checked by the exact ToSendData2 or controlVisPTZ lines they produce, including the flag order
 * each class uses. The VIS tests have no fixture, so they reset the journal or the connected flag
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace DorriRo.Video.SDK.Tests
{
    public class PTZControlEngine3CtrlServiceTests : IDisposable
    {
        /// <summary>
        /// Name under which the journal keeps this service's native calls; Reset and Calls must be
        /// given the same name.
        /// </summary>
        private const string Lib = "XSControlClientDLL.dll";

        public PTZControlEngine3CtrlServiceTests()
        {
            // xUnit builds a new instance for each test, so every test begins connected; clearing
            // the journal next is why the connect test's first assertion sees only the logout
            // lines.
            Assert.True(PTZControlEngine3CtrlService.Connect2Server("127.0.0.1", 7000, 2, 15, "operator"));
            Journal.Reset(Lib);
        }

        public void Dispose()
        {
            PTZControlEngine3CtrlService.DisConnect();
            // The callback is static; left set, the list from the angle test would keep receiving
            // reports from later tests.
            PTZControlEngine3CtrlService.glbControlResultReport = null;
        }

        [Fact]
        public void Connect2Server_InitsAndLogsIn_EmptyIpFails_DisConnectLogsOut()
        {
            PTZControlEngine3CtrlService.DisConnect();
            Assert.Equal("ToLogout\nUninit\n", Journal.Calls(Lib));
            Assert.False(PTZControlEngine3CtrlService.bGlbConnected);

            // An empty address returns false and leaves bGlbConnected false instead of throwing.
            Assert.False(PTZControlEngine3CtrlService.Connect2Server("", 7000, 2, 15, "operator"));
            Assert.False(PTZControlEngine3CtrlService.bGlbConnected);
            Assert.True(PTZControlEngine3CtrlService.Connect2Server("127.0.0.1", 7000, 2, 15, "operator"));
            Assert.True(PTZControlEngine3CtrlService.bGlbConnected);
            // EndsWith is used because the journal still holds the earlier logout lines; the login
            // passes the three values after the port, in order.
            Assert.EndsWith("Init 127.0.0.1 7000\nToLogin 2 15 operator\n", Journal.Calls(Lib));
        }

        [Fact]
        public void EachStartStopPair_SendsOneCode_StartTrueThenFalse()
        {
            // Each tuple pairs a start method with its stop method and the command code both must
            // send.
            var pairs = new (Action<int> start, Action<int> stop, int code)[]
            {
                (PTZControlEngine3CtrlService.IncZOOM, PTZControlEngine3CtrlService.IncZOOMStop, 9), (PTZControlEngine3CtrlService.DecZOOM, PTZControlEngine3CtrlService.DecZOOMStop, 10),
                (PTZControlEngine3CtrlService.IncIRIS, PTZControlEngine3CtrlService.IncIRISStop, 7), (PTZControlEngine3CtrlService.DecIRIS, PTZControlEngine3CtrlService.DecIRISStop, 8),
                (PTZControlEngine3CtrlService.IncFocus, PTZControlEngine3CtrlService.IncFocusStop, 5), (PTZControlEngine3CtrlService.DecFocus, PTZControlEngine3CtrlService.DecFocusStop, 6),
                (PTZControlEngine3CtrlService.TurnLeft, PTZControlEngine3CtrlService.StopTurnLeft, 3), (PTZControlEngine3CtrlService.TurnRight, PTZControlEngine3CtrlService.StopTurnRight, 4),
                (PTZControlEngine3CtrlService.TurnUp, PTZControlEngine3CtrlService.StopTurnUp, 1), (PTZControlEngine3CtrlService.TurnDown, PTZControlEngine3CtrlService.StopTurnDown, 2),
                (PTZControlEngine3CtrlService.TurnLeftUp, PTZControlEngine3CtrlService.StopTurnLeftUp, 0x14), (PTZControlEngine3CtrlService.TurnRightUp, PTZControlEngine3CtrlService.StopTurnRightUp, 0x16),
                (PTZControlEngine3CtrlService.TurnLeftDown, PTZControlEngine3CtrlService.StopTurnLeftDown, 0x15), (PTZControlEngine3CtrlService.TurnRightDown, PTZControlEngine3CtrlService.StopTurnRightDown, 0x17),
                (PTZControlEngine3CtrlService.StartAutoTurn, PTZControlEngine3CtrlService.StopAutoTurn, 15), (PTZControlEngine3CtrlService.StartRainWash, PTZControlEngine3CtrlService.StopRainWash, 12),
                (PTZControlEngine3CtrlService.StartLight, PTZControlEngine3CtrlService.StopLight, 11), (PTZControlEngine3CtrlService.StartWed, PTZControlEngine3CtrlService.StopWed, 13),
            };
            foreach (var (start, stop, code) in pairs)
            {
                Journal.Reset(Lib);
                start(51);
                stop(51);
                // Speed is read from the static after the calls, so the expected lines follow
                // whatever nGlbSpeed holds rather than a fixed number.
                int s = PTZControlEngine3CtrlService.nGlbSpeed;
                // Start and stop differ only in the last field, 1 to start and 0 to stop, and the
                // second field is 0 for every motion command; for example TurnUp on camera 51
                // gives "ToSendData2 51 0 1 <speed> 1".
                Assert.Equal($"ToSendData2 51 0 {code} {s} 1\nToSendData2 51 0 {code} {s} 0\n", Journal.Calls(Lib));
            }
        }

        [Fact]
        public void AngleCommands_ReportTheNewPosition()
        {
            var reports = new List<string>();
            // List.Add serves as the report callback, so every report string is kept in order.
            PTZControlEngine3CtrlService.glbControlResultReport = reports.Add;
            PTZControlEngine3CtrlService.TurnOriginAngle(52, 90);
            PTZControlEngine3CtrlService.TurnLevelAngle(52, 120);
            PTZControlEngine3CtrlService.TurnVerticalAngle(52, -15);
            PTZControlEngine3CtrlService.TurnZoomAngle(52, 4);
            // Each report reads level, vertical, zoom; a call changes one value and keeps the
            // rest, so TurnVerticalAngle(52, -15) after the level was set to 120 reports "120 -15
            // 1".
            Assert.Equal(new[] { "90 0 1", "120 0 1", "120 -15 1", "120 -15 4" }, reports);
        }

        [Fact]
        public void ZoomBy3D_PacksEachPointIntoOneValue()
        {
            PTZControlEngine3CtrlService.ZoomBy3D(53, new Point(640, 480), new Point(1280, 960));
            // Code 24 carries the first point and 25 the second, each packed into one number: 640
            // and 480 give 64*256+48 = 16432, and 1280 and 960 give 128*256+96 = 32864.
            Assert.Equal($"ToSendData2 53 0 24 {64 * 256 + 48} 1\nToSendData2 53 0 25 {128 * 256 + 96} 1\n", Journal.Calls(Lib));
        }

        [Fact]
        public void LockUnlock_ThrowWhenTheServerRefuses()
        {
            PTZControlEngine3CtrlService.Lock(54);
            PTZControlEngine3CtrlService.Unlock(54);
            // Lock and Unlock share code 9 with 1 in the second field, and again differ only by
            // the last flag.
            Assert.Equal($"ToSendData2 54 1 9 {PTZControlEngine3CtrlService.nGlbSpeed} 1\nToSendData2 54 1 9 {PTZControlEngine3CtrlService.nGlbSpeed} 0\n", Journal.Calls(Lib));
            PTZControlEngine3CtrlService.DisConnect();
            // After DisConnect both calls throw; Assert.Throws requires exactly Exception, so a
            // derived exception type would fail this test.
            Assert.Throws<Exception>(() => PTZControlEngine3CtrlService.Lock(54));
            Assert.Throws<Exception>(() => PTZControlEngine3CtrlService.Unlock(54));
        }

        [Fact]
        public void Presets_SetThenGo()
        {
            PTZControlEngine3CtrlService.SetPreset(55, 6);
            PTZControlEngine3CtrlService.Go2Preset(55, 6);
            // SetPreset sends 3 in the second field and Go2Preset sends 2, each with the preset
            // number in the code slot and a final 0.
            Assert.Equal($"ToSendData2 55 3 6 {PTZControlEngine3CtrlService.nGlbSpeed} 0\nToSendData2 55 2 6 {PTZControlEngine3CtrlService.nGlbSpeed} 0\n", Journal.Calls(Lib));
        }
    }

    /// <summary>
    /// Has no fixture, so each test sets up the static state it reads.
    /// </summary>
    public class PTZControlEngin4VISTests
    {
        private const string Lib = "ClientVisDLL.dll";
        /// <summary>
        /// User ID 8 and right 1 appear as the fourth and fifth values of every controlVisPTZ line.
        /// </summary>
        private static readonly VisPTZUserInfo User = new VisPTZUserInfo { UserID = 8, Right = 1 };

        [Fact]
        public void ConnectVisServer_SetsConnected_EmptyIpLeavesItFalse()
        {
            // bGlbConnected is static and another test may have set it, so it is cleared before
            // checking that an empty address leaves it false.
            PTZControlEngin4VIS.bGlbConnected = false;
            PTZControlEngin4VIS.ConnectVisServer("", 6000);
            Assert.False(PTZControlEngin4VIS.bGlbConnected);
            PTZControlEngin4VIS.ConnectVisServer("127.0.0.1", 6000);
            Assert.True(PTZControlEngin4VIS.bGlbConnected);
        }

        [Fact]
        public void EachStartStopPair_SendsOneCodeWithTheUserInfo()
        {
            const string ip = "127.0.0.1";
            // Several VIS methods take the address first, so they are wrapped in lambdas to fit
            // Action<int, VisPTZUserInfo>; TurnDown and StopTurnDown have different parameter
            // lists and are paired that way.
            var pairs = new (Action<int, VisPTZUserInfo> start, Action<int, VisPTZUserInfo> stop, int code)[]
            {
                (PTZControlEngin4VIS.IncZOOM, PTZControlEngin4VIS.IncZOOMStop, 9), (PTZControlEngin4VIS.DecZOOM, PTZControlEngin4VIS.DecZOOMStop, 10),
                (PTZControlEngin4VIS.IncIRIS, PTZControlEngin4VIS.IncIRISStop, 7), (PTZControlEngin4VIS.DecIRIS, PTZControlEngin4VIS.DecIRISStop, 8),
                ((c, u) => PTZControlEngin4VIS.IncFocus(ip, c, u), (c, u) => PTZControlEngin4VIS.IncFocusStop(ip, c, u), 5),
                ((c, u) => PTZControlEngin4VIS.DecFocus(ip, c, u), (c, u) => PTZControlEngin4VIS.DecFocusStop(ip, c, u), 6),
                ((c, u) => PTZControlEngin4VIS.TurnLeft(ip, c, u), (c, u) => PTZControlEngin4VIS.StopTurnLeft(ip, c, u), 3),
                ((c, u) => PTZControlEngin4VIS.TurnRight(ip, c, u), (c, u) => PTZControlEngin4VIS.StopTurnRight(ip, c, u), 4),
                ((c, u) => PTZControlEngin4VIS.TurnUp(ip, c, u), (c, u) => PTZControlEngin4VIS.StopTurnUp(ip, c, u), 1),
                (PTZControlEngin4VIS.TurnDown, (c, u) => PTZControlEngin4VIS.StopTurnDown(ip, c, u), 2),
                ((c, u) => PTZControlEngin4VIS.StartAutoTurn(ip, c, u), (c, u) => PTZControlEngin4VIS.StopAutoTurn(ip, c, u), 15),
                (PTZControlEngin4VIS.StartRainWash, PTZControlEngin4VIS.StopRainWash, 12), (PTZControlEngin4VIS.StartLight, PTZControlEngin4VIS.StopLight, 11),
                (PTZControlEngin4VIS.StartWed, PTZControlEngin4VIS.StopWed, 13),
            };
            foreach (var (start, stop, code) in pairs)
            {
                Journal.Reset(Lib);
                start(61, User);
                stop(61, User);
                int s = PTZControlEngin4VIS.nGlbSpeed;
                // The flag order is the reverse of the ToSendData2 service: a trailing 0 starts
                // and 1 stops.
                Assert.Equal($"controlVisPTZ 61 {code} {s} 8 1 0\ncontrolVisPTZ 61 {code} {s} 8 1 1\n", Journal.Calls(Lib));
            }
        }

        [Fact]
        public void SetPresetThenGo2Preset_UseThePresetIndex()
        {
            // Connects first and then clears the journal, so only the two preset lines remain.
            PTZControlEngin4VIS.ConnectVisServer("127.0.0.1", 6000);
            Journal.Reset(Lib);
            PTZControlEngin4VIS.SetPreset(62, 1, 7, User);
            PTZControlEngin4VIS.Go2Preset(62, 1, 7, User);
            // Both lines carry preset index 7 and the user's ID and right; the second field is 1
            // for SetPreset and 3 for Go2Preset.
            Assert.Equal("presetVisPTZ 62 1 7 8 1\npresetVisPTZ 62 3 7 8 1\n", Journal.Calls(Lib));
        }
    }
}
