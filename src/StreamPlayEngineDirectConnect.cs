/*
 * Plays live video from a DVR: StartPlay connects, registers the channel in a shared static table
 * and starts stream capture, and the static RealData callback then builds a player from the first
 * packet and feeds it later packets. Every instance shares that table, keyed by the caller's
 * channel ID, so an entry made through one instance is visible to all. StopPlay tears down the
 * player, the capture and the connection, frees the callback context and removes the entry.
 * Snapshot and recording calls only act on channels still in the table.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using DorriRo.Log;

namespace DorriRo.Video.SDK
{
    public class StreamPlayEngineDirectConnect
    {
        public static SDKEngine.RealData RealDataCallBack;
        /// <summary>
        /// Channel ID to session state; static, so shared by all instances and read by the static
        /// callback.
        /// </summary>
        static Dictionary<int, PlayParam> _dicParam;

        static StreamPlayEngineDirectConnect()
        {
            _dicParam = new Dictionary<int, PlayParam>();
            // Every capture started by StartPlay passes this delegate, so RealData receives data
            // for all channels.
            RealDataCallBack += new SDKEngine.RealData(RealData);
        }
        public StreamPlayEngineDirectConnect()
        {
        }

        /// <summary>
        /// 获取播放流的ID值
        /// </summary>
        /// <param name="nChannelID"></param>
        /// <returns></returns>
        public long GetIdentity(int nChannelID)
        {
            if (_dicParam.ContainsKey(nChannelID))
            {
                return _dicParam[nChannelID].nIdentify;
            }
            return 0;
        }
        /// <summary>
        /// Returns 1 when capture starts, 0 when the SDK refuses capture, and -1 when the
        /// connection identity is not positive or an exception is thrown.
        /// </summary>
        public int StartPlay(IntPtr handle, int nChannelID, string sIP, int nPort, string sUser, string sPwd, int nChannel, string sType, ref int nRes)
        {
            try
            {
                long Identify = SDKEngine.connectDVR(sIP, nPort, sUser, sPwd, nChannel, sType, ref nRes);
                if (Identify > 0)
                {
                    // Four bytes of unmanaged memory carry the channel ID to the callback, which
                    // reads it back as pUser; StopPlay frees it.
                    IntPtr pUser = Marshal.AllocHGlobal(4);
                    Marshal.WriteInt32(pUser, nChannelID);

                    // An existing entry for the channel is left as it is and not replaced.
                    if (!_dicParam.ContainsKey(nChannelID))
                    {
                        PlayParam st = new PlayParam();
                        st.nIdentify = Identify;
                        st.playHandler = handle;
                        st.sType = sType;
                        st.pUser = pUser;
                        _dicParam.Add(nChannelID, st);
                    }
                    bool bflag = SDKEngine.captureStream(Identify, RealDataCallBack, pUser, 0);

                    return bflag ? 1 : 0;
                }
            }
            catch (Exception ex)
            {
                Logger.Add("连接DVR失败:" + ex.Message);
            }
            return -1;
        }

        /// <summary>
        /// Data type 1 creates and starts a player from the buffer; type 2 is appended to that
        /// player; other types are ignored. Exceptions are logged, not rethrown.
        /// </summary>
        public static void RealData(Int64 identify, int nDataType, IntPtr pBuffer, UInt32 nBufferSize, IntPtr pUser)
        {
            try
            {
                if(nDataType==1) Debug.WriteLine(string.Format("identify={0}, nDataType={1}, pUser={2}", identify,nDataType,pUser.ToInt64()));

                // The channel ID is recovered from the context block written in StartPlay; data
                // for a channel with no entry is dropped.
                if (pUser != IntPtr.Zero)
                {
                    int nChannelID = Marshal.ReadInt32(pUser);

                    if (_dicParam.ContainsKey(nChannelID))
                    {
                        PlayParam st = _dicParam[nChannelID];
                        switch (nDataType)
                        {
                            case 1:
                                {
                                    long nPlayerID = SDKEngine.initialPlayer(st.sType, 0, 0, pBuffer, nBufferSize, 0);
                                    Debug.WriteLine(string.Format("initialPlayer nPlayerID={0}",nPlayerID));
                                    bool flag     = SDKEngine.startPlayer2(nPlayerID, st.playHandler, null, IntPtr.Zero);
                                    Debug.WriteLine(string.Format("startPlayer2 flag={0}", flag));
                                    // PlayParam is a class, so this updates the stored entry that
                                    // later type 2 packets and StopPlay read.
                                    st.nPlayerID  = nPlayerID;
                                    break;
                                }

                            case 2:
                                // Type 2 packets that arrive before a type 1 packet has created a
                                // player are discarded.
                                if (st.nPlayerID > 0)
                                {
                                    SDKEngine.addData(st.nPlayerID, pBuffer, nBufferSize);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Add("初始化播放失败" + ex.Message);
            }
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        /// <param name="nChannelID"></param>
        /// <returns></returns>
        public bool StopPlay(int nChannelID)
        {
            if (_dicParam.ContainsKey(nChannelID))
            {
                try
                {
                    PlayParam st = _dicParam[nChannelID];
                    bool flag     = true;

                    // The player is stopped before its capture and connection are closed.
                    if (st.nPlayerID > 0)
                    {
                        flag = SDKEngine.stopPlayer(st.nPlayerID);
                        Debug.WriteLine(string.Format("stopPlayer nRet={0}", flag));
                    }
                    if (st.nIdentify > 0)
                    {
                        flag = SDKEngine.stopCaptureStream(st.nIdentify);
                        Debug.WriteLine(string.Format("stopCaptureStream nRet={0}", flag));
                        SDKEngine.disconnectDVR((uint)st.nIdentify);
                    }

                    if (st.pUser != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(st.pUser);
                        st.pUser = IntPtr.Zero;
                    }
                    return flag;
                }
                catch (Exception ex)
                {
                    Logger.Add("停止播放失败：" + ex.Message);
                }
                finally { _dicParam.Remove(nChannelID); }
            }

            return false;
        }

        /// <summary>
        /// 抓图
        /// </summary>
        /// <param name="nChannelID">channel ID</param>
        /// <param name="path">保存的全路径</param>
        /// <returns></returns>
        public bool CapturePicture(int nChannelID, string path)
        {
            if (_dicParam.ContainsKey(nChannelID))
            {
                try
                {
                    PlayParam st = _dicParam[nChannelID];
                    if (SDKEngine.capturePictureEx((uint)st.nPlayerID, path))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Add("抓取图片失败:" + ex.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// 启动录像
        /// </summary>
        /// <param name="nChannelID"></param>
        /// <param name="sFileName"></param>
        public void StartRecord(int nChannelID, string sFileName)
        {
            if (_dicParam.ContainsKey(nChannelID))
            {
                SDKEngine.startRecord(_dicParam[nChannelID].nPlayerID, sFileName);
            }
        }

        public void StopRecord(int nChannelID)
        {
            if (_dicParam.ContainsKey(nChannelID))
            {
                SDKEngine.stopRecord(_dicParam[nChannelID].nPlayerID);
            }
        }
    }

    /// <summary>
    /// Per-channel session state held in the shared table.
    /// </summary>
    class PlayParam
    {
        /// <summary>
        /// Connection identity from connectDVR, used to stop capture and disconnect.
        /// </summary>
        public long nIdentify   { get; set; }
        /// <summary>
        /// Player ID set by the first type 1 packet. It stays 0 until then.
        /// </summary>
        public long nPlayerID   { get; set; }
        /// <summary>
        /// Window handle the player renders into.
        /// </summary>
        public IntPtr playHandler { get; set; }
        /// <summary>
        /// Stream type string, passed both to connectDVR and to initialPlayer.
        /// </summary>
        public string sType     { get; set; }
        public IntPtr pUser     { get; set; }
    }

}
