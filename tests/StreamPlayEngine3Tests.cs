/*
 * Drives StreamPlayEngine3 through its SIP platform calls. It checks both the native calls it
 * journals and the events it raises through the static StreamPlayCallBack. The base class
 * subscribes a collector for each test and unsubscribes in Dispose, so each test sees only the
 * events its own calls raise. Single<T> then picks out the one event of a given type. Tests cover
 * login, play and stop, capture and record, record search, and platform error reporting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorriRo.Model.Dal;
using Xunit;

namespace DorriRo.Video.SDK.Tests
{
    /// <summary>
    /// Subscribes to StreamPlayEngine3.StreamPlayCallBack for one test and collects what it raises.
    /// </summary>
    public abstract class SipPlatformTest : IDisposable
    {
        protected const string Lib = "XSUnitePlayLibd.dll";
        /// <summary>
        /// Filled in the order events are raised; tests clear it when they want only the events
        /// that follow.
        /// </summary>
        protected readonly List<(EventType type, object result)> Events = new List<(EventType, object)>();

        protected SipPlatformTest()
        {
            // xUnit creates one instance per test; without the unsubscribe in Dispose, every
            // earlier instance would keep collecting from the static event.
            StreamPlayEngine3.StreamPlayCallBack += Collect;
        }

        private void Collect(EventType eventType, object result)
        {
            Events.Add((eventType, result));
        }

        public void Dispose()
        {
            StreamPlayEngine3.StreamPlayCallBack -= Collect;
        }

        protected static int Connect()
        {
            StreamPlayEngine3.Connect2Server(new ServerInfo { sDefaultIP = "127.0.0.1", nDefaultPort = 5060, sipServerID = "34020000002000000001", sipServerPwd = "pwd" });
            // nIdentify is static and holds the identify of the current login; the helper returns
            // it for calls that need it.
            return StreamPlayEngine3.nIdentify;
        }

        protected T Single<T>(EventType type)
        {
            var found = Events.FindAll(e => e.type == type);
            // Fails if the type was raised zero times or more than once; IsType also rejects a
            // subclass of T.
            Assert.Single(found);
            return Assert.IsType<T>(found[0].result);
        }
    }

    public class StreamPlayEngine3Tests : SipPlatformTest
    {
        [Fact]
        public void Connect_SetsIdentifyAndRaisesRegister_RefusedLoginRaisesFalse()
        {
            // Server type 1 shows up as the first journaled call, nvs_selectLib 1.
            StreamPlayEngine3.SetServerType(1);
            int before = StreamPlayEngine3.nIdentify;
            string log = Path.Combine(AppContext.BaseDirectory, "Log", DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            // The length is taken before connecting so only text written by this login is read
            // back; if the file does not exist yet the length is 0.
            long length = File.Exists(log) ? new FileInfo(log).Length : 0;
            Journal.Reset(Lib);
            int identify = Connect();
            // A successful login gives a positive identify that differs from the previous one.
            Assert.True(identify > 0 && identify != before);
            Assert.StartsWith("nvs_selectLib 1\nnvs_stdVideoinit\nnvs_connectDVR 127.0.0.1 5060 34020000002000000001 0 SIP\n", Journal.Calls(Lib));
            byte[] appended = File.ReadAllBytes(log)[(int)length..];
            Assert.Contains("登录代理服务成功！", System.Text.Encoding.UTF8.GetString(appended));
            var msg = Single<X_MSGINFO>(EventType.REGISTER);
            // The REGISTER message echoes the server ID, address and port with status 200.
            Assert.Equal(("34020000002000000001", "127.0.0.1", 5060, 200), (msg.sDeviceID, msg.sIPAdderss, msg.nPort, msg.nStatusCode));

            Events.Clear();
            // With an empty server ID and password, REGISTER is raised with false and nIdentify
            // keeps the earlier value.
            StreamPlayEngine3.Connect2Server(new ServerInfo { sDefaultIP = "127.0.0.1", nDefaultPort = 5060, sipServerID = "", sipServerPwd = "" });
            Assert.False(Single<bool>(EventType.REGISTER));
            Assert.Equal(identify, StreamPlayEngine3.nIdentify);

            StreamPlayEngine3.DisConnect();
            // DisConnect logs out with the identify of the successful login.
            Assert.EndsWith($"nvs_disconnectDVR {identify}\n", Journal.Calls(Lib));
        }

        [Fact]
        public void PlayAndStop_RaiseInviteAndBye()
        {
            Connect();
            var engine = new StreamPlayEngine3();
            // Play returns 0 and raises INVITE; stopping returns 0 and raises BYE; a second stop
            // of the same camera and window returns -1, and so does play with an empty camera ID.
            Assert.Equal(0, engine.Play("34020000001310000001", new IntPtr(3001), "127.0.0.1", 5060, "u", "p", "SIP"));
            Assert.Equal("34020000001310000001", Single<X_MSGINFO>(EventType.INVITE).sDeviceID);
            Assert.Equal(0, engine.StopPlay("34020000001310000001", new IntPtr(3001)));
            Assert.Equal("34020000001310000001", Single<X_MSGINFO>(EventType.BYE).sDeviceID);
            Assert.Equal(-1, engine.StopPlay("34020000001310000001", new IntPtr(3001)));
            Assert.Equal(-1, engine.Play("", new IntPtr(3001), "127.0.0.1", 5060, "u", "p", "SIP"));
        }

        [Fact]
        public void CaptureAndRecordByCode_WriteFilesForAPlayingCamera()
        {
            var engine = new StreamPlayEngine3();
            string camera = "34020000001310000002", picture = Journal.TempFile(".bmp"), record = Journal.TempFile(".ps");
            // Capture fails while the camera is not playing; this test plays without calling
            // Connect.
            Assert.False(StreamPlayEngine3.CapturePicture(camera, picture));
            engine.Play(camera, new IntPtr(3002), "127.0.0.1", 5060, "u", "p", "SIP");
            Assert.True(StreamPlayEngine3.CapturePicture(camera, picture));
            Assert.Equal((byte)'B', File.ReadAllBytes(picture)[0]);
            // The record file is checked by its leading text, just as the picture is checked by
            // the leading "B" of a bitmap.
            StreamPlayEngine3.StartRecord(camera, 1, record);
            StreamPlayEngine3.StopRecord(camera, 1);
            Assert.StartsWith("SIPHD-PS", File.ReadAllText(record));
            engine.StopPlay(camera, new IntPtr(3002));
        }

        [Fact]
        public void RecordSearch_RaisesRecordInfoWithEveryRecord()
        {
            int identify = Connect();
            // Record type 1 is the last argument and comes back as nType in every record.
            Assert.True(StreamPlayEngine3.nvs_getRecordFileBySource("34020000001310000003", (uint)identify, StreamPlayEngine3.RECORD_FILE_TIME,
                "2026-12-01 08:00:00", "2026-12-01 11:00:00", 1));
            var records = Single<X_RECORDINFO[]>(EventType.RECORDINFO);
            // Three records with start times one hour apart; the last one ends at the queried end
            // time.
            Assert.Equal(new[] { "2026-12-01 08:00:00", "2026-12-01 09:00:00", "2026-12-01 10:00:00" }, Array.ConvertAll(records, r => r.szStartTime));
            Assert.Equal("2026-12-01 11:00:00", records[2].szEndTime);
            Assert.All(records, r => Assert.Equal(("34020000001310000003", 1), (r.szDeviceID, r.nType)));
        }

        [Fact]
        public void PlatformError_RaisesItsText_Status401RaisesNothing()
        {
            int identify = Connect();
            Events.Clear();
            // The start is later than the end, so the platform answers with an error whose text
            // names the camera and status 400.
            StreamPlayEngine3.nvs_getRecordFileBySource("34020000001310000004", (uint)identify, 0, "2026-12-01 11:00:00", "2026-12-01 08:00:00", 1);
            string text = Single<string>(EventType.ERROR_MESSAGE);
            Assert.Contains("34020000001310000004", text);
            Assert.Contains("400", text);

            Events.Clear();
            PTZControlEngine3.Lock("34020000001310000004", identify, 60, 5);
            PTZControlEngine3.Lock("34020000001310000004", identify, 60, 1);
            // One of the two Lock calls is answered with 401, which appears only in the journal
            // and raises no event.
            Assert.Empty(Events);
            Assert.Contains("error 401", Journal.Calls(Lib));
            // Unlocks with the same values as the first Lock.
            PTZControlEngine3.Unlock("34020000001310000004", identify, 60, 5);
        }
    }
}
