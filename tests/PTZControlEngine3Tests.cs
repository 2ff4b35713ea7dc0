/*
 * Drives the SIP-platform PTZ engine for fixed 20-digit camera IDs and checks two kinds of output:
 * exact journal lines from the native library, and result events raised back and picked out by
 * event type. Connect, Lib, Events and Single come from the SipPlatformTest base. Each test
 * connects first and passes the returned ID with every call. Cruise and lock tests use their own
 * camera IDs, so presets set there do not count in the preset query.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace DorriRo.Video.SDK.Tests
{
    public class PTZControlEngine3Tests : SipPlatformTest
    {
        private const string Camera = "34020000001320000001";

        [Fact]
        public void EachStartStopPair_SendsOneCode_EnableFalseThenTrue()
        {
            int id = Connect();
            // Codes match the per-channel engine's except for the diagonals. Here they run 0x10 to
            // 0x13 in left-up, right-up, left-down, right-down order.
            var pairs = new (Action<string, int> start, Action<string, int> stop, int code)[]
            {
                (PTZControlEngine3.IncZOOM, PTZControlEngine3.IncZOOMStop, 9), (PTZControlEngine3.DecZOOM, PTZControlEngine3.DecZOOMStop, 10),
                (PTZControlEngine3.IncIRIS, PTZControlEngine3.IncIRISStop, 7), (PTZControlEngine3.DecIRIS, PTZControlEngine3.DecIRISStop, 8),
                (PTZControlEngine3.IncFocus, PTZControlEngine3.IncFocusStop, 5), (PTZControlEngine3.DecFocus, PTZControlEngine3.DecFocusStop, 6),
                (PTZControlEngine3.TurnLeft, PTZControlEngine3.StopTurnLeft, 3), (PTZControlEngine3.TurnRight, PTZControlEngine3.StopTurnRight, 4),
                (PTZControlEngine3.TurnUp, PTZControlEngine3.StopTurnUp, 1), (PTZControlEngine3.TurnDown, PTZControlEngine3.StopTurnDown, 2),
                (PTZControlEngine3.TurnLeftUp, PTZControlEngine3.StopTurnLeftUp, 0x10), (PTZControlEngine3.TurnRightUp, PTZControlEngine3.StopTurnRightUp, 0x11),
                (PTZControlEngine3.TurnLeftDown, PTZControlEngine3.StopTurnLeftDown, 0x12), (PTZControlEngine3.TurnRightDown, PTZControlEngine3.StopTurnRightDown, 0x13),
                (PTZControlEngine3.StartAutoTurn, PTZControlEngine3.StopAutoTurn, 15), (PTZControlEngine3.StartRainWash, PTZControlEngine3.StopRainWash, 12),
                (PTZControlEngine3.StartLight, PTZControlEngine3.StopLight, 11), (PTZControlEngine3.StartWed, PTZControlEngine3.StopWed, 13),
            };
            foreach (var (start, stop, code) in pairs)
            {
                // Reset for each pair, so only that pair's two lines are compared.
                Journal.Reset(Lib);
                start(Camera, id);
                stop(Camera, id);
                int s = PTZControlEngine3.nGlbSpeed;
                // Each line carries the camera ID, the connection ID, the code, the flag (0 for
                // start, 1 for stop), the speed and a trailing 0.
                Assert.Equal($"nvs_controlPTZSpeedWithChannel {Camera} {id} {code} 0 {s} 0\nnvs_controlPTZSpeedWithChannel {Camera} {id} {code} 1 {s} 0\n", Journal.Calls(Lib));
            }
        }

        [Fact]
        public void Presets_SetWithNameGoDelete_AndQueryNamesThem()
        {
            int id = Connect();
            PTZControlEngine3.SetPreset(Camera, id, 1, "Gate");
            PTZControlEngine3.SetPreset(Camera, id, 2, "Door");
            PTZControlEngine3.Go2Preset(Camera, id, 2);
            PTZControlEngine3.DelPreset(Camera, id, 2);
            PTZControlEngine3.QueryPreset(Camera, id);
            // Preset 2 is deleted before the query, so exactly one preset is reported: "1:Gate",
            // the number and name joined by a colon.
            var info = Single<X_PRESETINFO>(EventType.PRESETQUERY);
            Assert.Equal((Camera, "1:Gate", 1), (info.szDeviceID, info.szPoseName, info.nTotal));
            // Contains is used because the journal was never reset and still holds the first
            // SetPreset. The substring fixes command 1 with name for set, 3 for go-to and 2 for
            // delete.
            Assert.Contains($"nvs_presetPTZWithName {Camera} {id} 1 2 0 Door\nnvs_presetPTZWithChannel {Camera} {id} 3 2 0\nnvs_presetPTZWithChannel {Camera} {id} 2 2 0\n", Journal.Calls(Lib));
        }

        [Fact]
        public void Cruise_SetDeleteSpeedTimeGoStop_AndQueries()
        {
            int id = Connect();
            const string camera = "34020000001320000002";
            foreach (int preset in new[] { 1, 2, 3 })
                PTZControlEngine3.SetPreset(camera, id, preset, "P" + preset);
            // Adds presets 1, 2 and 3 to cruise group 4, named Round.
            foreach (int preset in new[] { 1, 2, 3 })
                PTZControlEngine3.SetCruisePtz(camera, id, 4, preset, "Round");
            // Removing point 2 leaves 1 and 3. The query reports these as "1,3", followed by the
            // speed 6 and time 30 set next.
            PTZControlEngine3.DeleteCruisePtz(camera, id, 4, 2);
            PTZControlEngine3.SetSpeedCruisePtz(camera, id, 4, 6);
            PTZControlEngine3.SetTimeCruisePtz(camera, id, 4, 30);
            PTZControlEngine3.QueryCruise(camera, id);
            var cruise = Single<X_CRUISEGROUP_INFO>(EventType.CRUISEQUERY);
            Assert.Equal(("1,3 speed=6 time=30", 4, "Round", 1), (cruise.szCruisePoint, cruise.nCruiseGroup, cruise.szCruiseName, cruise.nTotal));

            // Go-to and stop are each followed by a query, and the two ISCRUISEQUERY events must
            // report nPresent 1 and then 0.
            PTZControlEngine3.GotoCruisePtz(camera, id, 4);
            PTZControlEngine3.IsCruiseQuery(camera, id);
            PTZControlEngine3.StopCruisePtz(camera, id);
            PTZControlEngine3.IsCruiseQuery(camera, id);
            // Events are filtered by type and cast from their result objects in arrival order.
            var states = Events.FindAll(e => e.type == EventType.ISCRUISEQUERY).ConvertAll(e => ((X_CRUISEGROUP_INFO)e.result).nPresent);
            Assert.Equal(new List<int> { 1, 0 }, states);
        }

        [Fact]
        public void LockUnlock_AndIsLockQuery()
        {
            int id = Connect();
            const string camera = "34020000001320000003";
            // Lock, then unlock with the same values. The ISLOCKQUERY event after each must report
            // 1 and then 0 through X_PRESETINFO.nPresent.
            PTZControlEngine3.Lock(camera, id, 60, 3);
            PTZControlEngine3.IsLockQuery(camera, id);
            PTZControlEngine3.Unlock(camera, id, 60, 3);
            PTZControlEngine3.IsLockQuery(camera, id);
            var states = Events.FindAll(e => e.type == EventType.ISLOCKQUERY).ConvertAll(e => ((X_PRESETINFO)e.result).nPresent);
            Assert.Equal(new List<int> { 1, 0 }, states);
        }

        [Fact]
        public void SetAutoPtz_SendsThePresetAndIdleTime()
        {
            int id = Connect();
            // Reset here so only SetAutoPtz's lines are compared.
            Journal.Reset(Lib);
            PTZControlEngine3.SetAutoPtz(Camera, id, 5, 120);
            // Expects one config call carrying 33 and 340, followed by a watch line with preset 5
            // and idle time 120.
            Assert.Equal($"nvs_setDVRConfig {Camera} {id} 33 0 340\nwatch {Camera} Preset 5 120\n", Journal.Calls(Lib));
        }

        [Fact]
        public void GetDecodeChannel_RaisesDecoderStatusWithTheMonitors()
        {
            int id = Connect();
            // Asks for two monitors. The raised status must still hold MAX_MONITOR_NUM slots, with
            // M1 and M2 first and an empty third slot.
            PTZControlEngine3.GetDecodeChannel(id, "34020000001330000001", new List<string> { "M1", "M2" });
            var status = Single<X_DECODERSTATUS>(EventType.DECODERSTATUS);
            Assert.Equal(PTZControlEngine3.MAX_MONITOR_NUM, status.szMonitorStatus.Length);
            Assert.Equal(("M1", "M2", ""), (status.szMonitorStatus[0].szMonitroID, status.szMonitorStatus[1].szMonitroID, status.szMonitorStatus[2].szMonitroID));
        }

        [Fact]
        public void IsMatrixPatrolQuery_TrueAndRaisesThePlanState()
        {
            int id = Connect();
            // The patrol calls are checked in NVSSDKEngine.dll's journal, named directly here.
            Journal.Reset("NVSSDKEngine.dll");
            Assert.True(StreamPlayEngine3.nvs_startMatrixPatrol(id, "PLAN7", "GROUP1", 15));
            // The query returns true both while the plan runs and after it stops. The plan state
            // is read from the raised event, not from the return value.
            Assert.True(PTZControlEngine3.IsMatrixPatrolQuery("PLAN7", id));
            Assert.True(StreamPlayEngine3.nvs_stopMatrixPatrol(id, "PLAN7"));
            Assert.True(PTZControlEngine3.IsMatrixPatrolQuery("PLAN7", id));
            var plans = Events.FindAll(e => e.type == EventType.MATRIXPATROL).ConvertAll(e => (X_MATRIXPATROL)e.result);
            Assert.Equal(2, plans.Count);
            // The first event is ON with the plan, group and patrol time 15 given at start; the
            // second is only checked for OFF.
            Assert.Equal(("ON", "PLAN7", "GROUP1", 15), (plans[0].szEnable, plans[0].szMatrixPlan, plans[0].szCameraGroup, plans[0].nPatrolTime));
            Assert.Equal("OFF", plans[1].szEnable);
            // Each query logs one setCurrentCameraCode with the connection ID and 123, while
            // starting and stopping the patrol add no line to this journal.
            Assert.Equal($"setCurrentCameraCode {id} 123\nsetCurrentCameraCode {id} 123\n", Journal.Calls("NVSSDKEngine.dll"));
        }
    }
}
