/*
 * Tests StreamPlayEngine4HS, which keeps one login per address in glbDictHsIP2ID and shares that
 * login with PTZControlEngine4HS. Dispose logs out every server after each test, so each test
 * starts with an empty table. Play is allowed only on windows registered with SetPlayWnd.
 */
using System;
using System.Linq;
using Xunit;

namespace DorriRo.Video.SDK.Tests
{
    public class StreamPlayEngine4HSTests : IDisposable
    {
        private const string Lib = "XSStreamPlayLib.dll";

        public void Dispose()
        {
            StreamPlayEngine4HS.Disconnect();
        }

        [Fact]
        public void Connect2HS_LogsInOncePerIp_AndPtzFollowsTheLogin()
        {
            Journal.Reset(Lib);
            int first = StreamPlayEngine4HS.Connect2HS("127.0.0.1", 8000, "admin", "key");
            Assert.True(first > 0);
            // The PTZ class takes the newest login ID as its own.
            Assert.Equal(first, PTZControlEngine4HS.nLonginID);
            // A second connect to the same address returns the stored ID without logging in again,
            // even with a different user name.
            Assert.Equal(first, StreamPlayEngine4HS.Connect2HS("127.0.0.1", 8000, "other", "key"));
            Assert.Single(Journal.Calls(Lib).Split('\n'), l => l.StartsWith("nvs_loginDVR"));
            // An empty user name fails with -1, and nothing is stored for that address.
            Assert.Equal(-1, StreamPlayEngine4HS.Connect2HS("127.0.0.2", 8000, "", "key"));
            Assert.False(StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey("127.0.0.2"));
        }

        [Fact]
        public void Play_OnlyAfterSetPlayWnd_ThenStop()
        {
            int id = StreamPlayEngine4HS.Connect2HS("127.0.0.1", 8000, "admin", "key");
            var wnd = new IntPtr(2001);
            // A known address with no windows set throws; an unknown address returns false.
            Assert.Throws<Exception>(() => StreamPlayEngine4HS.Play("127.0.0.1", 1, wnd));
            Assert.False(StreamPlayEngine4HS.Play("127.0.0.9", 1, wnd));

            StreamPlayEngine4HS.SetPlayWnd("127.0.0.1", new[] { wnd, new IntPtr(2002) });
            // Only the windows passed to SetPlayWnd can play; stopping the same window twice gives
            // false the second time.
            Assert.False(StreamPlayEngine4HS.Play("127.0.0.1", 1, new IntPtr(2003)));
            Assert.True(StreamPlayEngine4HS.Play("127.0.0.1", 1, wnd));
            Assert.True(StreamPlayEngine4HS.Stop("127.0.0.1", 1, wnd));
            Assert.False(StreamPlayEngine4HS.Stop("127.0.0.1", 1, wnd));
            // SetPlayWnd passes the window count, here 2.
            Assert.Contains($"nvs_setPlayWindow {id} 2\n", Journal.Calls(Lib));
        }

        [Fact]
        public void GetChannelList_ReadsTheDvrRecords()
        {
            int id = StreamPlayEngine4HS.Connect2HS("127.0.0.1", 8000, "admin", "key");
            var channels = StreamPlayEngine4HS.GetChannelList("127.0.0.1").Cast<HSChannelInfo>().ToList();
            Assert.Equal(new[] { 1, 2, 3, 4 }, channels.Select(c => c.cameraId));
            Assert.Equal($"DVR{id} Camera 3", channels[2].cameraName);
            Assert.Empty(StreamPlayEngine4HS.GetChannelList("127.0.0.9"));
            // ParseData with a count of 1 and a null pointer throws; a count of 0 returns empty
            // without reading the pointer.
            Assert.Throws<Exception>(() => StreamPlayEngine4HS.ParseData(1, IntPtr.Zero, typeof(HSChannelInfo)));
            Assert.Empty(StreamPlayEngine4HS.ParseData(0, new IntPtr(1), typeof(HSChannelInfo)));
        }

        [Fact]
        public void Disconnect_LogsOutEveryServer()
        {
            int a = StreamPlayEngine4HS.Connect2HS("127.0.0.1", 8000, "admin", "key");
            int b = StreamPlayEngine4HS.Connect2HS("127.0.0.3", 8000, "admin", "key");
            Journal.Reset(Lib);
            StreamPlayEngine4HS.Disconnect();
            // Logs out in connect order, then empties the table.
            Assert.Equal($"nvs_logoutDVR {a}\nnvs_logoutDVR {b}\n", Journal.Calls(Lib));
            Assert.Empty(StreamPlayEngine4HS.glbDictHsIP2ID);
        }
    }
}
