/*
 * Checks the direct-connect play and PTZ engines against the journal that NVSSDKEngine.dll keeps
 * of each call it receives. Each test resets or reads that journal through Journal and matches
 * exact call lines, so these strings fix argument order and command codes. Each play test uses its
 * own channel (41 to 44) and stops play at the end, because the engine keeps a per-channel
 * identity that another test could otherwise find.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DorriRo.Video.SDK.Tests
{
    public class StreamPlayEngineDirectConnectTests
    {
        /// <summary>
        /// Library whose journal these tests reset and read.
        /// </summary>
        private const string Lib = "NVSSDKEngine.dll";

        /// <summary>
        /// Starts play on a channel with window handle 4000 + channel and the local address, then
        /// returns the identity the engine stored for that channel. res starts at 123, so the check
        /// for 0 proves the engine wrote it.
        /// </summary>
        private static long StartPlay(StreamPlayEngineDirectConnect engine, int channel)
        {
            int res = 123;
            Assert.Equal(1, engine.StartPlay(new IntPtr(4000 + channel), channel, "127.0.0.1", 37777, "admin", "pwd", 1, "NVS", ref res));
            Assert.Equal(0, res);
            return engine.GetIdentity(channel);
        }

        [Fact]
        public void StartPlay_HeaderStartsAPlayerAndFramesReachIt_RefusedConnectionGivesMinusOne()
        {
            var engine = new StreamPlayEngineDirectConnect();
            Journal.Reset(Lib);
            long identify = StartPlay(engine, 41);
            Assert.True(identify > 0);
            // Entry 0 is not checked. Entries 1 to 3 must be the capture start, the player setup
            // and the player start, in that order.
            string[] calls = Journal.Calls(Lib).Split('\n');
            Assert.Equal($"captureStream {identify} 0", calls[1]);
            Assert.StartsWith("initialPlayer NVS 0 0 ", calls[2]);
            // The player handle is read from entry 3 and the whole line is then compared, so only
            // the window handle 4041 (4000 + 41) is really fixed here.
            long player = long.Parse(calls[3].Split(' ')[1]);
            Assert.Equal($"startPlayer2 {player} 4041", calls[3]);
            // Three frames must reach the player, matching the three lines the record test finds
            // in its file.
            Assert.Equal(3, calls.Count(c => c.StartsWith($"addData {player} ")));

            int res = 789;
            // An empty address must fail: -1 is both returned and written to res in place of 789,
            // and no identity is stored for channel 99.
            Assert.Equal(-1, engine.StartPlay(new IntPtr(4099), 99, "", 37777, "admin", "pwd", 1, "NVS", ref res));
            Assert.Equal(-1, res);
            Assert.Equal(0, engine.GetIdentity(99));
            engine.StopPlay(41);
        }

        [Fact]
        public void StopPlay_StopsPlayerAndCaptureAndDisconnects()
        {
            var engine = new StreamPlayEngineDirectConnect();
            long identify = StartPlay(engine, 42);
            Journal.Reset(Lib);
            // The journal is reset after starting, so entry 0 is the first call made by StopPlay.
            Assert.True(engine.StopPlay(42));
            string[] calls = Journal.Calls(Lib).Split('\n');
            Assert.StartsWith("stopPlayer ", calls[0]);
            // The capture stream is stopped before the connection with the same identity is
            // dropped.
            Assert.Equal(new[] { $"stopCaptureStream {identify}", $"disconnectDVR {identify}" }, calls.Skip(1).Take(2));
            Assert.Equal(0, engine.GetIdentity(42));
            // A second stop finds no identity for the channel and returns false.
            Assert.False(engine.StopPlay(42));
        }

        [Fact]
        public void CapturePicture_OnlyOnceThePlayerHasFrames()
        {
            var engine = new StreamPlayEngineDirectConnect();
            string picture = Journal.TempFile(".bmp");
            // Capturing on channel 43 before any play there must fail.
            Assert.False(engine.CapturePicture(43, picture));
            StartPlay(engine, 43);
            Assert.True(engine.CapturePicture(43, picture));
            // BMP files begin with the letters BM, so a leading 'B' shows that a bitmap was
            // written.
            Assert.Equal((byte)'B', File.ReadAllBytes(picture)[0]);
            engine.StopPlay(43);
        }

        [Fact]
        public void Record_TheFileHoldsTheFrames()
        {
            var engine = new StreamPlayEngineDirectConnect();
            string record = Journal.TempFile(".h264");
            StartPlay(engine, 44);
            engine.StartRecord(44, record);
            engine.StopRecord(44);
            // All three frames are written in arrival order, each ending in a newline.
            Assert.Equal("NVSFRAME1\nNVSFRAME2\nNVSFRAME3\n", File.ReadAllText(record));
            engine.StopPlay(44);
        }
    }

    public class PTZControlEngineDirectConnectTests
    {
        private const string Lib = "NVSSDKEngine.dll";

        [Fact]
        public void EachStartStopPair_SendsOneCode_EnableFalseThenTrue()
        {
            // Each tuple pairs a start action and a stop action with the command code both must
            // send. The last three wrap int-taking methods in lambdas that cast the long handle.
            var pairs = new (Action<long, int> start, Action<long, int> stop, int code)[]
            {
                (PTZControlEngineDirectConnect.IncZOOM, PTZControlEngineDirectConnect.IncZOOMStop, 9), (PTZControlEngineDirectConnect.DecZOOM, PTZControlEngineDirectConnect.DecZOOMStop, 10),
                (PTZControlEngineDirectConnect.IncIRIS, PTZControlEngineDirectConnect.IncIRISStop, 7), (PTZControlEngineDirectConnect.DecIRIS, PTZControlEngineDirectConnect.DecIRISStop, 8),
                (PTZControlEngineDirectConnect.IncFocus, PTZControlEngineDirectConnect.IncFocusStop, 5), (PTZControlEngineDirectConnect.DecFocus, PTZControlEngineDirectConnect.DecFocusStop, 6),
                (PTZControlEngineDirectConnect.TurnLeft, PTZControlEngineDirectConnect.StopTurnLeft, 3), (PTZControlEngineDirectConnect.TurnRight, PTZControlEngineDirectConnect.StopTurnRight, 4),
                (PTZControlEngineDirectConnect.TurnUp, PTZControlEngineDirectConnect.StopTurnUp, 1), (PTZControlEngineDirectConnect.TurnDown, PTZControlEngineDirectConnect.StopTurnDown, 2),
                (PTZControlEngineDirectConnect.TurnLeftUp, PTZControlEngineDirectConnect.StopTurnLeftUp, 20), (PTZControlEngineDirectConnect.TurnRightUp, PTZControlEngineDirectConnect.StopTurnRightUp, 21),
                (PTZControlEngineDirectConnect.TurnLeftDown, PTZControlEngineDirectConnect.StopTurnLeftDown, 22), (PTZControlEngineDirectConnect.TurnRightDown, PTZControlEngineDirectConnect.StopTurnRightDown, 23),
                (PTZControlEngineDirectConnect.StartAutoTurn, PTZControlEngineDirectConnect.StopAutoTurn, 15),
                ((i, c) => PTZControlEngineDirectConnect.StartRainWash((int)i, c), (i, c) => PTZControlEngineDirectConnect.StopRainWash((int)i, c), 12),
                ((i, c) => PTZControlEngineDirectConnect.StartLight((int)i, c), (i, c) => PTZControlEngineDirectConnect.StopLight((int)i, c), 11),
                ((i, c) => PTZControlEngineDirectConnect.StartWed((int)i, c), (i, c) => PTZControlEngineDirectConnect.StopWed((int)i, c), 13),
            };
            // The journal is reset for each pair, so each comparison sees only that pair's two
            // calls.
            foreach (var (start, stop, code) in pairs)
            {
                Journal.Reset(Lib);
                start(7, 2);
                stop(7, 2);
                // The expected speed is read from PTZControlEngine.nGlbSpeed, so the
                // direct-connect methods must send that same value.
                int s = PTZControlEngine.nGlbSpeed;
                // After handle 7 and the code, start sends flag 0 and stop sends flag 1, each
                // followed by the speed and channel 2.
                Assert.Equal($"controlPTZSpeedWithChannel 7 {code} 0 {s} 2\ncontrolPTZSpeedWithChannel 7 {code} 1 {s} 2\n", Journal.Calls(Lib));
            }
        }

        [Fact]
        public void Presets_SetAndGo()
        {
            Journal.Reset(Lib);
            PTZControlEngineDirectConnect.SetPreset(7, 2, 9);
            PTZControlEngineDirectConnect.Go2Preset(7, 2, 9);
            // Setting sends preset command 1 and going sends 3, both for preset 9 on channel 2.
            Assert.Equal("presetPTZWithChannel 7 1 9 2\npresetPTZWithChannel 7 3 9 2\n", Journal.Calls(Lib));
        }
    }
}
