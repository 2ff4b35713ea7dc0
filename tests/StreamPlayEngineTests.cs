/*
 * Tests the static StreamPlayEngine against the XSStreamPlayLib journal. Coverage includes
 * environment setup and teardown, play paths with their callbacks, stop rules, capture and record,
 * compress and sound queries, and the notice handlers. The Connect helper sets server type 2,
 * connects and clears the journal, so assertions see only calls made after it. Callbacks are
 * static fields that tests set before playing, resetting some of them in finally blocks.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorriRo.Video.SDK.Tests
{
    public class StreamPlayEngineTests
    {
        private const string Lib = "XSStreamPlayLib.dll";

        private static StreamPlayEngine Connect()
        {
            StreamPlayEngine.SetServerType(2);
            StreamPlayEngine.Connect2Server("127.0.0.1", 9000, 1);
            Journal.Reset(Lib);
            return new StreamPlayEngine();
        }

        [Fact]
        public void GetErrorMessage_KnownCodeGivesText_UnknownGivesEmpty()
        {
            var engine = new StreamPlayEngine();
            // Code -41 maps to the missing-DVR text used again below; an unknown code gives an
            // empty string, not null.
            Assert.Equal("找不到通道的DVR信息", engine.GetErrorMessage(-41));
            Assert.Equal(string.Empty, engine.GetErrorMessage(-12345));
        }

        [Fact]
        public void Connect2Server_HandsOnServerType_EmptyAddressThrows_DisConnectCleans()
        {
            Journal.Reset(Lib);
            StreamPlayEngine.SetServerType(3);
            StreamPlayEngine.Connect2Server("127.0.0.1", 9000, 1);
            string calls = Journal.Calls(Lib);
            // Connecting selects the library by server type, initializes with the address, port
            // and third argument, and registers on the index before the callback setters checked
            // below.
            Assert.StartsWith("nvs_selectLib 3\nnvs_initEnviroment 127.0.0.1 9000 1 0\nnvs_registerOnIndex\n", calls);
            foreach (var f in new[] { "nvs_setRealPlayCallBack", "nvs_setIndexNoticeCallBack", "nvs_setDVRNoticeCallBack",
                "nvs_setNoticeSwitchedCallBack", "nvs_SetHsCallBack", "nvs_SetVedioBodyStreamCallBack",
                "nvs_SetVedioHeadStreamCallBack", "nvs_SetDrawFun", "nvs_setRealDecodeCallBack" })
                Assert.Contains(f + "\n", calls);

            StreamPlayEngine.DisConnect();
            Assert.EndsWith("nvs_cleanEnviroment\n", Journal.Calls(Lib));
            // An empty address throws Exception rather than returning a code.
            Assert.Throws<Exception>(() => StreamPlayEngine.Connect2Server("", 9000, 1));
        }

        [Fact]
        public void Play_ReachesNoticeAndEveryStreamCallBack()
        {
            var engine = Connect();
            int notice = -99, played = -99, heads = 0, bodies = 0, draws = 0, decodes = 0, standard = 0;
            StreamPlayEngine.AsyncNoticeCallBack = (cam, res) => notice = res;
            StreamPlayEngine.startPlay = (cam, res) => played = cam;
            StreamPlayEngine.glbRealStreamCallBack = (buf, size, cam, type) =>
            {
                // Counts head and body packets separately; one of each is expected.
                if (type == StreamType.StreamHead) heads++; else bodies++;
            };
            StreamPlayEngine.glbLPDrawCBFun = (port, hdc, cam) => draws++;
            // Both decode callbacks add the camera number, so a total of 101 means exactly one
            // call for camera 101.
            StreamPlayEngine.RealDecodeCallBack = (port, buf, size, info, cam) => decodes += cam;
            StreamPlayEngine.glbLPDecCBFun = (port, buf, size, info, cam) => standard += cam;
            // With bUseDecode true, the third value of nvs_playVideo2 is 1; in the other tests it
            // is 0.
            StreamPlayEngine.bUseDecode = true;
            try
            {
                Assert.Equal(0, engine.Play(101, new IntPtr(1001)));
            }
            finally
            {
                // Reset in finally so a failed assertion does not leave decoding on, or the notice
                // and decode handlers set, for later tests.
                StreamPlayEngine.bUseDecode = false;
                StreamPlayEngine.AsyncNoticeCallBack = null;
                StreamPlayEngine.glbLPDecCBFun = null;
            }
            Assert.Equal(0, notice);
            Assert.Equal(101, played);
            Assert.Equal((1, 1, 1, 101, 101), (heads, bodies, draws, decodes, standard));
            Assert.Equal("nvs_playVideo2 101 1001 1 0\n", Journal.Calls(Lib));
        }

        [Fact]
        public void Play_MissingDvrInformation_StopsAndRetriesOnce()
        {
            var engine = Connect();
            // Camera 0 has no DVR information: Play gets -41, stops the window, retries once and
            // returns the second result.
            int result = engine.Play(0, new IntPtr(1002));
            Assert.Equal(-41, result);
            Assert.Equal("找不到通道的DVR信息", engine.GetErrorMessage(result));
            Assert.Equal("nvs_playVideo2 0 1002 0 0\nnvs_stopPlayVideo 1002 -1 0\nnvs_playVideo2 0 1002 0 0\n", Journal.Calls(Lib));
        }

        [Fact]
        public void PlayAsync_NoticeArrivesFromItsThread()
        {
            var engine = Connect();
            var done = new ManualResetEventSlim();
            int thread = 0, result = -99;
            StreamPlayEngine.AsyncNoticeCallBack = (cam, res) =>
            {
                thread = Environment.CurrentManagedThreadId;
                result = res;
                done.Set();
            };
            try
            {
                // PlayAsync returns 0 at once; the notice arrives later on another thread, so the
                // test waits up to five seconds.
                Assert.Equal(0, engine.PlayAsync(102, new IntPtr(1003)));
                Assert.True(done.Wait(5000));
            }
            finally
            {
                StreamPlayEngine.AsyncNoticeCallBack = null;
            }
            Assert.Equal(0, result);
            // A different managed thread ID shows the notice was not raised on the calling thread.
            Assert.NotEqual(Environment.CurrentManagedThreadId, thread);
        }

        [Fact]
        public void StopPlay_TrueOnlyForThePlayingWindow_StopAllFreesEvery()
        {
            var engine = Connect();
            engine.Play(103, new IntPtr(1004));
            // Stopping needs the window the camera plays in; a wrong window or a second stop gives
            // false.
            Assert.False(engine.StopPlay(103, new IntPtr(1005)));
            Assert.True(engine.StopPlay(103, new IntPtr(1004)));
            Assert.False(engine.StopPlay(103, new IntPtr(1004)));

            engine.Play(104, new IntPtr(1006));
            // After StopAll, a later stop of the camera that was playing finds nothing and returns
            // false.
            StreamPlayEngine.StopAll();
            Assert.False(engine.StopPlay(104, new IntPtr(1006)));
        }

        [Fact]
        public void CapturePicture_AndRecord_WriteFilesForAPlayingCamera()
        {
            var engine = Connect();
            string picture = Journal.TempFile(".bmp"), record = Journal.TempFile(".dat");
            // Capture fails before play; afterwards the file begins with the "B" of a bitmap
            // header.
            Assert.False(StreamPlayEngine.CapturePicture(105, picture));
            engine.Play(105, new IntPtr(1007));
            Assert.True(StreamPlayEngine.CapturePicture(105, picture));
            Assert.Equal((byte)'B', File.ReadAllBytes(picture)[0]);

            StreamPlayEngine.StartRecord(105, record);
            StreamPlayEngine.StopRecord(105);
            // The record starts with the stream header text and contains at least one frame
            // marker.
            Assert.StartsWith("XSHD-H264", File.ReadAllText(record));
            Assert.Contains("XSFRAME-0001", File.ReadAllText(record));
            engine.StopPlay(105, new IntPtr(1007));
        }

        [Fact]
        public void Compress_AndSound_OnlyForAPlayingCamera()
        {
            var engine = Connect();
            // getCompress throws for a camera that is not playing, while OpenSound just returns
            // false.
            Assert.Throws<Exception>(() => StreamPlayEngine.getCompress(106));
            Assert.False(StreamPlayEngine.OpenSound(106));
            engine.Play(106, new IntPtr(1008));
            Assert.Equal("H264 704x576 25fps 2048kbps", StreamPlayEngine.getCompress(106));
            Assert.True(StreamPlayEngine.OpenSound(106));
            Assert.True(StreamPlayEngine.CloseSound(106));
            // Opening sends 1 and closing sends 0 to nvs_controlCameraSound.
            Assert.Contains("nvs_controlCameraSound 106 1\nnvs_controlCameraSound 106 0\n", Journal.Calls(Lib));
        }

        [Fact]
        public void Notices_ReachTheirHandlers()
        {
            var engine = Connect();
            string events = "";
            StreamPlayEngine.dvrNoticeCallBack = (cam, err) => events += $"dvr {cam} {err};";
            StreamPlayEngine.noticeSwitchedCallBack = (user, prior, cam, des) => events += $"switch {user} {prior} {cam};";
            StreamPlayEngine.indexCallBack = (user, change, limit) => events += $"index {user} {change} {limit};";
            // Writes a NUL-terminated user name into the native buffer and returns the third
            // argument; the journal then shows nvs_InitHSServer with user hs.
            StreamPlayEngine.glbHsUserCallBack = (user, pass, get) =>
            {
                Marshal.Copy(new byte[] { (byte)'h', (byte)'s', 0 }, 0, user, 3);
                return get;
            };

            // Raises the index notice with user 7, change 1 and limit 30.
            StreamPlayEngine.SetUserIDandOrgID(7, 30);
            engine.Play(107, new IntPtr(1009));
            // Playing 108 in the window already used by 107 raises the switch notice with user 7.
            engine.Play(108, new IntPtr(1009));
            StreamPlayEngine.ResetDDrawDevice(-5);
            new StreamPlayEngine().Play(-5, new IntPtr(1010));
            Assert.True(StreamPlayEngine.nvs_InitHSServer("127.0.0.1", 8000));

            // The two dvr entries, each with -41, follow the reset and the play of camera -5.
            Assert.Equal("index 7 1 30;switch 7 107 108;dvr -5 -41;dvr -5 -41;", events);
            Assert.Contains("nvs_reSetDDrawDevice -5\n", Journal.Calls(Lib));
            Assert.Contains("nvs_InitHSServer user hs\n", Journal.Calls(Lib));
        }
    }
}
