/*
 * Checks the HK and GXX device proxies through their native libraries' journals and through values
 * read back from them: login guards, marker add, go-to and removal, marker-string parsing, and
 * device settings. HK markers are posted as ISAPI XML with coordinates scaled from player pixels
 * to 0–255, while GXX markers keep whole unscaled pixels. Several calls fail or return a default
 * on a proxy that never logged in.
 */
using System;
using DorriRo.Video.SDK.GXX;
using DorriRo.Video.SDK.HK;
using Xunit;

namespace DorriRo.Video.SDK.Tests
{
    public class HKProxyTests
    {
        private const string Lib = HKSDK.DLLName;

        private static HKProxy LoggedIn()
        {
            var proxy = new HKProxy();
            Assert.True(proxy.Login("127.0.0.1", 8000, "admin", "pwd"));
            return proxy;
        }

        [Fact]
        public void Login_EmptyUserFails_LogoutEndsTheSession()
        {
            // An empty user is refused.
            Assert.False(new HKProxy().Login("127.0.0.1", 8000, "", "pwd"));
            var proxy = LoggedIn();
            // A session gives a LoginId of 1 or more. Logout puts it back to -1, and a second
            // Logout fails.
            Assert.True(proxy.LoginId >= 1);
            Assert.True(proxy.Logout());
            Assert.Equal(-1, proxy.LoginId);
            Assert.False(proxy.Logout());
        }

        [Fact]
        public void Markers_AddScaledGoRemoveAndRemoveAll()
        {
            var proxy = LoggedIn();
            Journal.Reset(Lib);
            // 400 of 800 and 300 of 600 both scale to 127.5 of 255, and both are expected back as
            // 127 with the fraction dropped.
            string id = proxy.AddMarker(400, 300, "ignored", 800, 600);
            Assert.Matches("^[0-9]+$", id);
            // The add is one POST to channel 1's viewshedOverlay, and the returned ID must be all
            // digits.
            Assert.Contains($"NET_DVR_STDXMLConfig {proxy.LoginId} POST /ISAPI/System/Video/inputs/channels/1/viewshedOverlay\n", Journal.Calls(Lib));
            // Reads the marker back by ID through the raw STDXMLConfig call with an empty body.
            Assert.Contains("<positionX>127</positionX><positionY>127</positionY>", proxy.STDXMLConfig("GET /ISAPI/System/Video/inputs/channels/1/viewshedOverlay?VOID=" + id, ""));
            Assert.True(proxy.GotoMarker(id));
            Assert.True(proxy.RemoveMarker(id));
            // After removal, both go-to and a second remove fail for the same ID.
            Assert.False(proxy.GotoMarker(id));
            Assert.False(proxy.RemoveMarker(id));

            string other = proxy.AddMarker(10, 10, "", 800, 600);
            // Removing all markers must also clear the marker added here, and a query of the bare
            // URL then yields an empty string.
            Assert.True(proxy.RemoveAllMarker());
            Assert.False(proxy.GotoMarker(other));
            Assert.Equal(string.Empty, proxy.STDXMLConfig("/ISAPI/System/Video/inputs/channels/1/viewshedOverlay", ""));
        }

        [Fact]
        public void ParseMarkerString_ScalesBack_SkipsShortAndNegativeRecords()
        {
            // Record 1: 127 of 255 across 800 gives X ≈ 398.4, and 255 across 600 gives Y 600.
            // Record 4: 51 gives X 160. "2,5" is too short, "3,-1,4" has a negative value, and the
            // trailing ';' leaves an empty record, so only 1 and 4 remain.
            var markers = new HKProxy().ParseMarkerString("1,127,255;2,5;3,-1,4;4,51,0;", 800, 600);
            Assert.Equal(new[] { "1", "4" }, markers.Keys);
            Assert.Equal(127 / (255d / 800), markers["1"].X, 6);
            Assert.Equal(600, markers["1"].Y, 6);
            Assert.Equal(160, markers["4"].X, 6);
        }

        [Fact]
        public void SmartTrack_SetAndReadBack_NotLoggedInGivesTwo()
        {
            // Without a login the read returns the default 2, not a device value.
            Assert.Equal(2, new HKProxy().GetSmartTrackCfg());
            var proxy = LoggedIn();
            // Enables with duration 120, then disables with the default duration, which the
            // journal shows as 300.
            Assert.True(proxy.SetSmartTrackCfg(1, 120));
            Assert.Equal(1, proxy.GetSmartTrackCfg());
            Assert.True(proxy.SetSmartTrackCfg(0));
            Assert.Equal(0, proxy.GetSmartTrackCfg());
            Assert.Contains("smart track 0 300\n", Journal.Calls(Lib));
        }

        [Fact]
        public void PtzDirectionOsd_SetAndReadBack()
        {
            var proxy = LoggedIn();
            Assert.True(proxy.SetPTZDirectOSD(true));
            Assert.True(proxy.GetPTZDirectionOSD());
            Assert.True(proxy.SetPTZDirectOSD(false));
            Assert.False(proxy.GetPTZDirectionOSD());
            // A raw PUT with displayRoadInfo false but the overlay enabled still reads back false.
            Assert.Contains("OK", proxy.STDXMLConfig("PUT /ISAPI/System/Video/inputs/channels/1/roadInfo/1/overlays",
                "<RoadInfo><displayRoadInfo>false</displayRoadInfo><RoadInfoOverlay><enabled>true</enabled></RoadInfoOverlay></RoadInfo>"));
            Assert.False(proxy.GetPTZDirectionOSD());
        }

        [Fact]
        public void SetNorthCtrl_ForALoggedInUser()
        {
            // North control fails when not logged in.
            Assert.False(new HKProxy().SetNorthCtrl());
            var proxy = LoggedIn();
            Journal.Reset(Lib);
            Assert.True(proxy.SetNorthCtrl());
            // Expects a single NET_DVR_STDControl call with the compass-north command, whose
            // condition names channel 1.
            Assert.Equal($"NET_DVR_STDControl {proxy.LoginId} {HKConst.NET_DVR_COMPASS_NORTH_CTRL}\nnorth channel 1\n", Journal.Calls(Lib));
        }

        [Fact]
        public void GetDeviceCapablitities_ReturnsTheDocument()
        {
            // The capability document starts with ViewshedOverlayCap when logged in and is empty
            // otherwise.
            Assert.StartsWith("<ViewshedOverlayCap>", LoggedIn().GetDeviceCapablitities());
            Assert.Equal(string.Empty, new HKProxy().GetDeviceCapablitities());
        }
    }

    public class GXXProxyTests
    {
        private const string Lib = GXXSDK.DLLName;

        private static GXXProxy LoggedIn()
        {
            var proxy = new GXXProxy();
            Assert.True(proxy.Login("127.0.0.1", 3000, "admin", "pwd"));
            return proxy;
        }

        [Fact]
        public void Login_EmptyIpFails_LogoutEndsTheSession()
        {
            // An empty IP is refused.
            Assert.False(new GXXProxy().Login("", 3000, "admin", "pwd"));
            var proxy = LoggedIn();
            Assert.True(proxy.LoginId > 0);
            Assert.True(proxy.Logout());
            Assert.Equal(-1, proxy.LoginId);
            Assert.False(proxy.Logout());
        }

        [Fact]
        public void Markers_AddGoRemove_NonNumericIdFails()
        {
            var proxy = LoggedIn();
            // Fractional pixels are dropped, so 120.7, 80.2 is sent as 120,80 with no scaling by
            // the player size.
            string id = proxy.AddMarker(120.7, 80.2, "Tower", 800, 600);
            Assert.True(int.Parse(id) > 0);
            Assert.Contains($"ARNET_LableEx_Add {proxy.LoginId} 0 1 120,80 Tower\n", Journal.Calls(Lib));
            Assert.True(proxy.GotoMarker(id));
            // A non-numeric ID fails and leaves the marker in place for the removal below.
            Assert.False(proxy.RemoveMarker("tower"));
            Assert.True(proxy.RemoveMarker(id));
            Assert.False(proxy.GotoMarker(id));
            Assert.False(proxy.RemoveMarker(id));
        }

        [Fact]
        public void Labels_CountAndQuery_BothForms()
        {
            var proxy = LoggedIn();
            // Compared as before + 2, so labels left over from earlier adds do not matter.
            int before = proxy.GetLableCount();
            string a = proxy.AddMarker(1, 2, "A", 0, 0), b = proxy.AddMarker(3, 4, "B", 0, 0);
            Assert.Equal(before + 2, proxy.GetLableCount());

            bool flag = false;
            // Both query forms set flag true. The extended form keeps the position in stPos[0] and
            // the plain form in stPos, with content as bytes read by ByteToString.
            AR_LableEx[] ex = proxy.QueryLabelEx(ref flag);
            Assert.True(flag);
            var labelB = Array.Find(ex, l => l.nID == int.Parse(b));
            Assert.Equal((3, 4, "B"), (labelB.stPos[0].x, labelB.stPos[0].y, GXXProxy.ByteToString(labelB.chContent)));

            flag = false;
            AR_Lable[] plain = proxy.QueryLabel(ref flag);
            Assert.True(flag);
            var labelA = Array.Find(plain, l => l.nID == int.Parse(a));
            Assert.Equal((1, 2, "A"), (labelA.stPos.x, labelA.stPos.y, GXXProxy.ByteToString(labelA.chContent)));
            proxy.RemoveMarker(a);
            proxy.RemoveMarker(b);
        }

        [Fact]
        public void SetLocationAndNorth_ForALoggedInDevice()
        {
            // Setting the location fails when not logged in.
            Assert.False(new GXXProxy().SetLocation(113.25f, 23.12f, 30f));
            var proxy = LoggedIn();
            Journal.Reset(Lib);
            Assert.True(proxy.SetLocation(113.25f, 23.125f, 30f));
            Assert.True(proxy.SetNorthCtrl());
            // Longitude and latitude are logged with four decimals and altitude with one, and
            // north control then sends 1.
            Assert.Equal($"ARNET_AR_SetLocation {proxy.LoginId} 113.2500 23.1250 30.0\nARNET_AR_SetNorth {proxy.LoginId} 1\n", Journal.Calls(Lib));
        }

        [Fact]
        public void PtzControl_WiperStartsAndStops_OtherCommandsFail()
        {
            var proxy = LoggedIn();
            Journal.Reset(Lib);
            // Command 0x0c maps to rain start for state 1 and rain stop for state 0, each followed
            // by a last-error read. Command 0x03 fails and logs nothing.
            Assert.True(proxy.PtzControl(0x0c, 1, 0, 0));
            Assert.True(proxy.PtzControl(0x0c, 0, 0, 0));
            Assert.False(proxy.PtzControl(0x03, 1, 0, 0));
            Assert.Equal($"ARNET_PtzCtrl {proxy.LoginId} {(int)enPtzAction.PTZ_RAIN_START} 0 0\nARNET_GetLastError 0\n" +
                         $"ARNET_PtzCtrl {proxy.LoginId} {(int)enPtzAction.PTZ_RAIN_STOP} 0 0\nARNET_GetLastError 0\n", Journal.Calls(Lib));
        }

        [Fact]
        public void ParseMarkerString_ReadsIdAndTheThirdAndFourthFields()
        {
            // Record 7 gives X 120 and Y 80, unscaled, from its third and fourth fields. "8,y" is
            // too short. Record 9's non-numeric third field reads as 0, but the record is kept.
            var markers = new GXXProxy().ParseMarkerString("7,x,120,80;8,y;9,z,bad,5;", 800, 600);
            Assert.Equal(new[] { "7", "9" }, markers.Keys);
            Assert.Equal((120d, 80d), (markers["7"].X, markers["7"].Y));
            Assert.Equal((0d, 5d), (markers["9"].X, markers["9"].Y));
        }
    }
}
