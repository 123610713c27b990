/*
 * Runs a TCP client session that sends JSON messages framed by a length prefix and pairs requests
 * with responses by a context handle. Start spawns a thread that connects, receives, decodes each
 * packet through the shared MessageMap and posts the result to a MessageProxy; after a failed
 * connect it waits 5 seconds and retries until Close. Outgoing buffers are queued and sent one at
 * a time, with WriteCallBack starting the next. RequestManager holds sent requests until a
 * response fetches them, or until a timeout posts a TIMEOUT RPC_Response through the session. The
 * static Update drives those timeouts and the keep-alive probes for every started session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using UnityEngine;

#region RequestPackage

namespace ZalviTix
{
    /// <summary>
    /// Base of outgoing requests. When a response is expected, RequestManager fills contextHandle,
    /// which is serialized so the reply can echo it; responseHook and responseTimeout are kept out
    /// of the JSON.
    /// </summary>
    public class RequestPackage
    {
        public int contextHandle = 0;
        public delegate void RequestReponseHook(object context, ResponsePackage responsePackage);
        [org.vxwo.csharp.json.JsonIgnore]
        public RequestReponseHook responseHook = null;
        public bool needResponse = true;
        [org.vxwo.csharp.json.JsonIgnore]
        public float responseTimeout = 35f;
        public virtual void Response(object context, ResponsePackage responsePackage)
        {

        }
    }

    /// <summary>
    /// mTime first holds the creation time and is reset when the send completes, so timeouts count
    /// from the send.
    /// </summary>
    public class RequestPackageRecorder
    {
        public RequestPackage mPackage = null;
        public float mTime = 0f;
    }
    public class RequestManager
    {
        /// <summary>
        /// Next handle to hand out. It starts at 1 because 0 means no handle, and
        /// FetchRequestPackageByHandle returns null for 0.
        /// </summary>
        private int mContextHandleRecorder = 1;
        private readonly object mHandleLock = new object();
        /// <summary>
        /// Pending requests, locked on every access because deposits come from send callbacks while
        /// fetches and timeout scans run elsewhere.
        /// </summary>
        private List<RequestPackageRecorder> mRequestPackageList = new List<RequestPackageRecorder>();

        private RequestManagerHelper mHelper;

        public RequestManager(RequestManagerHelper helper)
        {
            mHelper = helper;
        }
        /// <summary>
        /// Posts a TIMEOUT reply for each overdue request but leaves it listed. Only
        /// FetchRequestPackageByHandle removes entries, so a request still listed at a later check
        /// is reported again.
        /// </summary>
        public void ReponseTimeoutRequest(float curTime)
        {
            lock (mRequestPackageList)
            {
                foreach (RequestPackageRecorder recorder in mRequestPackageList)
                {
                    if (curTime - recorder.mTime >= recorder.mPackage.responseTimeout)
                    {
                        Debug.LogWarning("TimeoutItem:" + recorder.mPackage.GetType().Name + " " + recorder.mPackage.responseTimeout);                        
                        mHelper.RequestTimoutProcessor(recorder.mPackage.contextHandle);
                    }
                }
            }
        }
        /// <summary>
        /// Used on Close and socket errors to answer every pending request at once; the entries
        /// stay listed until fetched.
        /// </summary>
        public void ReponseAllRequestAsTimeout()
        {
            lock (mRequestPackageList)
            {
                foreach (RequestPackageRecorder recorder in mRequestPackageList)
                {
                    Debug.LogWarning("ForceTimeoutItem:" + recorder.mPackage.GetType().Name);
                    mHelper.RequestTimoutProcessor(recorder.mPackage.contextHandle);
                }
            }
        }
        /// <summary>
        /// Removes the first entry with this handle, so a second response for the same handle logs
        /// Lost handle and returns null. The removal inside the foreach works only because the loop
        /// breaks immediately; continuing would throw on the changed list.
        /// </summary>
        public RequestPackage FetchRequestPackageByHandle(int nHandle)
        {
            if (nHandle == 0) return null;
            RequestPackageRecorder recorder = null;
            lock (mRequestPackageList)
            {
                foreach (RequestPackageRecorder rp in mRequestPackageList)
                {
                    if (nHandle == rp.mPackage.contextHandle)
                    {
                        recorder = rp;
                        mRequestPackageList.Remove(rp);
                        break;
                    }
                }
            }
            if (recorder != null)
            {
                // Keep-alive probes sent by Maintain are left out of this log.
                if (recorder.mPackage.GetType() != typeof(TerritoryMessage.RPC_C2GS_Test))
                {
                    Debug.Log("Response " + recorder.mPackage.GetType().Name + " handle:" + nHandle
                        + " time:" + (SafeTime.GetLocalTime() - recorder.mTime) + " request time:" + recorder.mTime + "currrent time:" + Time.realtimeSinceStartup);
                }

                return recorder.mPackage;
            }
            else
            {
                Debug.LogWarning("Lost handle:" + nHandle + " currrent time:" + SafeTime.GetLocalTime());
                return null;
            }
        }

        public RequestPackageRecorder CreateRequestRecorder(RequestPackage package)
        {
            // Handles are assigned under their own lock, separate from the list. Once the
            // post-increment wraps past int.MaxValue to a negative value, the next call restarts
            // at 1.
            Monitor.Enter(mHandleLock);
            if (mContextHandleRecorder <= 0)
            {
                mContextHandleRecorder = 1;
            }
            package.contextHandle = mContextHandleRecorder++;
            Monitor.Exit(mHandleLock);

            RequestPackageRecorder recorder = new RequestPackageRecorder();
            recorder.mPackage = package;
            recorder.mTime = SafeTime.GetLocalTime();
            return recorder;
        }

        /// <summary>
        /// Called when the send completes. A failed send is tracked and turned into an immediate
        /// TIMEOUT reply. A successful send starts the timeout clock from now.
        /// </summary>
        public void DepositRequestRecorder(RequestPackageRecorder recorder, bool dealTimeout)
        {
            if (recorder.mPackage.GetType() != typeof(TerritoryMessage.RPC_C2GS_Test))
            {
                Debug.Log("Request " + recorder.mPackage.GetType().Name + " handle:" + recorder.mPackage.contextHandle
                    + " currrent time:" + SafeTime.GetLocalTime());
            }
            // A failed send is listed before the TIMEOUT reply is posted, so the entry already
            // exists when that reply is handled.
            if (dealTimeout)
            {
                Debug.LogWarning("DealTimeoutItem:" + recorder.mPackage.GetType().Name + " " + recorder.mPackage.responseTimeout);                
                lock (mRequestPackageList)
                {
                    mRequestPackageList.Add(recorder);
                }
                mHelper.RequestTimoutProcessor(recorder.mPackage.contextHandle);
            }
            else
            {
                // Restarting the clock here means time spent queued behind other sends doesn't
                // count toward responseTimeout.
                recorder.mTime = SafeTime.GetLocalTime();
                lock (mRequestPackageList)
                {
                    mRequestPackageList.Add(recorder);
                }
            }
        }
    }

    public class ResponsePackage
    {
        /// <summary>
        /// Echoes the request's contextHandle so the matching RequestPackage can be fetched.
        /// </summary>
        public int contextHandle = 0;
        public string contextString = string.Empty;
    }
    #endregion
}
#region ClientSession
namespace ZalviTix
{
    public abstract class ClientSession : RequestManagerHelper
    {
        public ClientSession(GameData gamedata)
        {
            mRequestManager = new RequestManager(this);
        }
        
        /// <summary>
        /// Serves both as the minimum gap between Update passes and as the silence, in seconds,
        /// after which Maintain starts probing.
        /// </summary>
        private const float UPDATE_INTERVAL = 3f;
        /// <summary>
        /// Probes are spaced more than this many seconds apart.
        /// </summary>
        private const float TESTED_INTERVAL = 7f;
        /// <summary>
        /// Once this many probes have gone out during one silence, the next probe forces a shutdown
        /// of the socket.
        /// </summary>
        private const int RECONNECT_TESTCOUNT = 20;

        static private MessageMap gMessageMap = null;
        private RequestManager mRequestManager;
        #region RequestManagerHelper 回调消息预处理
        /// <summary>
        /// Fakes a server reply carrying TIMEOUT and the request's handle, so timeouts go through
        /// the same response path as real replies; mMessageProxy must already be set by Start.
        /// </summary>
        void RequestManagerHelper.RequestTimoutProcessor(int contextHandle)
        {
            SessionMessage.RPC_Response p = new SessionMessage.RPC_Response();
            p.result = (int)ReturnCode.TIMEOUT;
            p.contextHandle = contextHandle;
            mMessageProxy.PostMessage(p, this);
        }
        #endregion

        protected MessageProxy mMessageProxy = null;

        public int mSessionID = 0;
        public SessionType mSessionType = SessionType.ActorSession;
        public string mSecutiryCode = string.Empty;
        public int mPriviledge;

        /// <summary>
        /// Shared across all sessions so each Start gets a distinct index for log lines.
        /// </summary>
        static private int mSequence = 0;
        static private readonly object mSequenceLock = new object();
        private int mCompletedCount = 0;
        
        
        /// <summary>
        /// Set to Completed only by NotifyCompleted and never reset, so later connects report
        /// Reconnected.
        /// </summary>
        private SessionStatus mSessionStatus = SessionStatus.Initialed;
        /// <summary>
        /// Reset to Initialed on every socket error; while it isn't Completed, Maintain checks
        /// timeouts but sends no probes.
        /// </summary>
        private volatile SessionStatus mSessionSuccess = SessionStatus.Initialed;

        /// <summary>
        /// Must be set before packets arrive; AnalyzeStream looks up every command here.
        /// </summary>
        public static MessageMap MessageMap
        {
            set
            {
                gMessageMap = value;
            }
        }

        /// <summary>
        /// Sessions between Start and Close, visited by Update under a reader lock and changed
        /// under a writer lock.
        /// </summary>
        private static List<ClientSession> mClientList = new List<ClientSession>();
        static private ReaderWriterLock mClientLock = new ReaderWriterLock();
        static private float mLastUpdateTime = 0f;

        /// <summary>
        /// Can be called often, but it runs Maintain on the listed sessions at most once every
        /// UPDATE_INTERVAL seconds; one static timestamp throttles all sessions together.
        /// </summary>
        public static void Update()
        {
            float curTime = SafeTime.GetLocalTime();
            if (curTime - mLastUpdateTime < UPDATE_INTERVAL)
            {
                return;
            }
            mLastUpdateTime = curTime;
            mClientLock.AcquireReaderLock(Timeout.Infinite);
            foreach (ClientSession client in mClientList)
            {
                client.Maintain(curTime);
            }
            mClientLock.ReleaseReaderLock();
        }

        public bool IsViewerMode
        {
            get
            {
                return mSessionType != SessionType.ActorSession;
            }
        }
        protected virtual void OnConnected()
        {
            
        }
        protected virtual void OnRecvTimeOut()
        {
           
        }

        /// <summary>
        /// 判断Session是否已经成功的执行登录操作，是为True
        /// </summary>
        public bool IsSuccessed()
        {
            return mSessionSuccess == SessionStatus.Completed;
        }

        /// <summary>
        /// 判断Session的登录操作是否已经结束，无论成功与否
        /// </summary>
        public bool IsCompleted()
        {
            return mSessionStatus == SessionStatus.Completed;
        }

        /// <summary>
        /// 判断Session是否发生了重链接
        /// </summary>
        /// <returns>True:已经发生了重链接; False:没有发生重链接</returns>
        public bool IsReconnected()
        {
            return mCompletedCount > 0;
        }

        /// <summary>
        /// 在登录服务器返回相应的错误信息，通知Session登录已经结束.
        /// </summary>
        public void NotifyCompleted()
        {
            ++mCompletedCount;
            mSessionStatus = SessionStatus.Completed;
            mSessionSuccess = SessionStatus.Completed;
        }

        private string mIP;
        private int mPort;
        private int mIndex = 0;
        private Thread mThread = null;        

        private RecvBuffer mRecvBuffer = new RecvBuffer(1024 * 1024);
        private Queue<SendBuffer> mSendBuffer = new Queue<SendBuffer>();
        
        /// <summary>
        /// Starts true so that nothing runs before Start. It is volatile because Close sets it on
        /// the caller's thread while the session thread polls it.
        /// </summary>
        private volatile bool mQueryClose = true;
        private volatile Socket mSocket = null;
        private volatile int mConnectCount = 0;

        private volatile bool mIsTimeOut = false;
        private volatile bool mSending = false;

        

        /// <summary>
        /// Refuses while a socket exists. Otherwise it clears the login identity, takes a new log
        /// index, starts the session thread and only then registers for Update.
        /// </summary>
        public bool Start(string ip, int port, MessageProxy messageProxy)
        {
            if (mSocket != null)
            {
                return false;
            }
            try
            {
                mSessionID = 0;
                mSecutiryCode = string.Empty;

                mIP = ip;
                mPort = port;

                mQueryClose = false;
                mMessageProxy = messageProxy;

                Monitor.Enter(mSequenceLock);
                mIndex = ++ClientSession.mSequence;
                Monitor.Exit(mSequenceLock);

                mThread = new Thread(this.SessionProcedure);
                mThread.Start();

                mClientLock.AcquireWriterLock(Timeout.Infinite);
                mClientList.Add(this);
                mClientLock.ReleaseWriterLock();
                return true;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.Message + " Stack:" + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// The order matters. The flag stops the loops, Shutdown unblocks the blocking Receive so
        /// the thread can return, and Join waits for it before the socket is closed, the session is
        /// unregistered and every pending request is answered as timed out. Calling this from the
        /// session thread would make Join wait on itself.
        /// </summary>
        public void Close()
        {
            mQueryClose = true;
            if (mSocket != null)
            {
                try
                {
                    mSocket.Shutdown(SocketShutdown.Both);
                }
                catch
                {
                }

            }

            if (mThread != null)
            {
                mThread.Join();
            }
            mThread = null;
            if (mSocket != null)
            {
                try
                {
                    mSocket.Close();
                }
                catch
                {
                }
                
            }
            mSocket = null;

            mClientLock.AcquireWriterLock(Timeout.Infinite);
            mClientList.Remove(this);
            mClientLock.ReleaseWriterLock();

            mRequestManager.ReponseAllRequestAsTimeout();

            Debug.Log("Close:" + mIndex);
        }

        /// <summary>
        /// Shutdown makes the blocked Receive return 0, so RecvProcedure runs OnSocketError and the
        /// session thread then reconnects.
        /// </summary>
        private void ActiveSocketError()
        {
            UIGameInformation.DisplayMessage("[Net] (" + mIP + ":" + mPort + ") Not live to Close", true);
            if (mSocket != null)
            {
                try
                {
                    mSocket.Shutdown(SocketShutdown.Both);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Runs on the session thread. It drops the socket, clears mSending so later sends aren't
        /// blocked behind a send that will never finish, drains the queue under its lock and then
        /// fails the drained buffers outside it. It posts Error only when no Close was requested,
        /// and it resets login success so probing stops until the next login.
        /// </summary>
        private void OnSocketError(System.Exception e)
        {
            UIGameInformation.DisplayMessage("[Net] (" + mIP + ":" + mPort + ")" + (e != null ? " ERROR: " + e.Message : " Close with Error"));
            if (e != null)
            {
                Debug.LogWarning(e.Message + " Stack:" + e.StackTrace);
            }

            if (mSocket != null)
            {
                try
                {
                    mSocket.Close();
                }
                catch
                {
                }
                
                mSocket = null;
            }

            mSending = false;
            Monitor.Enter(mSendBuffer);
            SendBuffer[] droppedBuffers = mSendBuffer.ToArray();
            mSendBuffer.Clear();
            Monitor.Exit(mSendBuffer);

            mRequestManager.ReponseAllRequestAsTimeout();
            foreach (SendBuffer droppedBuffer in droppedBuffers)
            {
                // For a request, Completed(-1) reaches DealSendCallBack with a nonzero state,
                // which lists the request and posts TIMEOUT at once. Queued requests were never
                // deposited, so ReponseAllRequestAsTimeout above doesn't cover them.
                droppedBuffer.Completed(-1);
            }

            if (!mQueryClose)
            {
                NetworkEvent.StatusHandler sessionStatus = new NetworkEvent.StatusHandler();
                sessionStatus.status = (int)NetworkStatus.Error;
                mMessageProxy.PostMessage(sessionStatus, this);
            }
            mRecvBuffer.Initial();
            mSessionSuccess = SessionStatus.Initialed;
        }

        /// <summary>
        /// The recorder is created before sending so the handle is in the JSON. typeof(T) is the
        /// compile-time type, so passing a derived request as its base type sends the base name as
        /// Command.
        /// </summary>
        public void Request<T>(T t) where T : RequestPackage
        {
            if (t.needResponse)
            {
                Send(t, typeof(T), DealSendCallBack, mRequestManager.CreateRequestRecorder(t));
            }
            else
            {
                Send(t, typeof(T), null, null);
            }
        }        

        public RequestPackage FetchPackageByHandle(int contextHandle)
        {
            return mRequestManager.FetchRequestPackageByHandle(contextHandle);
        }

        /// <summary>
        /// State 0 means the whole buffer was sent; any other value is a failure and triggers an
        /// immediate TIMEOUT.
        /// </summary>
        private void DealSendCallBack(object status, int state)
        {
            mRequestManager.DepositRequestRecorder(status as RequestPackageRecorder, state != 0);
        }

        /// <summary>
        /// Frame layout: a 4-byte length from BitConverter in machine byte order, then the JSON
        /// bytes. Command carries the type name that the receiver resolves through MessageMap. If
        /// serialization throws, nothing is queued and the callback never runs.
        /// </summary>
        private void Send(object msg, Type type, OnSendCallBack callback, object status)
        {
            try
            {
                org.vxwo.csharp.json.JsonValue root = org.vxwo.csharp.json.JsonReader.Read(msg);
                root["Command"] = type.Name;
                string jsonString = org.vxwo.csharp.json.JsonWriter.Write(root);
                byte[] buffer = StringStream.StringToBytes(jsonString);
                byte[] bufferLength = BitConverter.GetBytes(buffer.Length);
                SendBuffer sendBuffer = new SendBuffer(256);
                sendBuffer.Write(bufferLength);
                sendBuffer.Write(buffer);
                sendBuffer.OnSendComplete = callback;
                sendBuffer.mStatus = status;
                Monitor.Enter(mSendBuffer);
                mSendBuffer.Enqueue(sendBuffer);
                Monitor.Exit(mSendBuffer);

                TrySendBuffer();
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.Message + " Stack:" + e.StackTrace);
            }
        }

        /// <summary>
        /// Keeps one BeginSend in flight by claiming mSending under the queue lock. With no socket,
        /// the dequeued buffer fails with -1 at once and mSending stays false.
        /// </summary>
        private void TrySendBuffer()
        {
            SendBuffer sendBuffer = null;
            Socket socket = null;
            Monitor.Enter(mSendBuffer);
            if (!mSending && mSendBuffer.Count > 0)
            {
                sendBuffer = mSendBuffer.Dequeue();
                socket = mSocket;
                mSending = socket != null;
            }
            Monitor.Exit(mSendBuffer);
            if (sendBuffer != null && socket != null)
            {
                try
                {
                    socket.BeginSend(sendBuffer.Buffer, sendBuffer.Offset, sendBuffer.Size,
                        SocketFlags.None, WriteCallBack, sendBuffer);
                    // Ownership passes to WriteCallBack; clearing the local stops the failure path
                    // below from completing it too.
                    sendBuffer = null;
                }
                catch (System.Exception e)
                {
                    mSending = false;
                    Debug.LogWarning(e.Message + " Stack:" + e.StackTrace);
                }
            }
            if (sendBuffer != null)
            {
                sendBuffer.Completed(-1);
            }
        }

        /// <summary>
        /// Blocking connect on the session thread, to the first resolved address over IPv4. On
        /// success it resets the silence clock so Maintain doesn't probe immediately, and it posts
        /// Reconnected instead of Connected once a login has completed. On failure it posts Busy
        /// and returns false.
        /// </summary>
        private bool Connecting()
        {
            if (mSocket != null && mSocket.Connected)
            {
                return true;
            }
            Debug.Log("Connecting connection: [" + mIndex + "] IP:" + mIP + " Port:" + mPort + " Count:" + ++mConnectCount);
            try
            {
                GameData.PrefetchSocketPolicy(mIP);

                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                mSocket.NoDelay = true;
                mSocket.Connect(Dns.GetHostAddresses(mIP)[0], mPort);

                mLastRecvTime = SafeTime.GetLocalTime();
                mConnectCount = 0;

                NetworkEvent.StatusHandler sessionStatus = new NetworkEvent.StatusHandler();
                if (mSessionStatus != SessionStatus.Completed)
                {
                    sessionStatus.status = (int)NetworkStatus.Connected;
                }
                else
                {
                    sessionStatus.status = (int)NetworkStatus.Reconnected;
                }
                mMessageProxy.PostMessage(sessionStatus, this);

                OnConnected();
                UIGameInformation.DisplayMessage("[Net] (" + mIP + ":" + mPort + ") Connecte Success", true);
                mRecvBuffer.Initial();
                return true;
            }
            catch (System.Exception error)
            {
                if (mSocket != null)
                {
                    if (mSocket.Connected) mSocket.Close();
                    mSocket = null;
                }
                
                UIGameInformation.DisplayMessage("[Net] (" + mIP + ":" + mPort + ") ERROR: " + error.Message);
                Debug.LogWarning(error.Message + " Stack:" + error.StackTrace);
                NetworkEvent.StatusHandler sessionStatus = new NetworkEvent.StatusHandler();
                sessionStatus.status = (int)NetworkStatus.Busy;
                mMessageProxy.PostMessage(sessionStatus, this);
            }
            return false;
        }

        private void SessionProcedure()
        {
            while (!mQueryClose)
            {
                try
                {
                    if (Connecting() && !mQueryClose)
                    {
                        RecvProcedure();
                        if (!mQueryClose && mIsTimeOut)
                        {
                            OnRecvTimeOut();
                        }
                    }
                    else if (!mQueryClose)
                    {
                        // Waits 5 seconds before the next connect attempt.
                        Thread.Sleep(5000);
                    }
                }
                catch (System.Exception e)
                {
                    UIGameInformation.DisplayMessage("[Net] (" + mIP + ":" + mPort + ") ERROR: " + e.Message);
                    Debug.LogWarning(e.Message + " Stack:" + e.StackTrace);
                }
            }
        }

        

        /// <summary>
        /// Each Receive fills the free tail of the buffer, and one read can hold several packets or
        /// only part of one, so the inner loop drains every complete packet.
        /// </summary>
        private void RecvProcedure()
        {
            mIsTimeOut = false;
            mRecvBuffer.Initial();
            while (!mQueryClose)
            {
                try
                {
                    int nRecv = mSocket.Receive(mRecvBuffer.Buffer, mRecvBuffer.EndPos, mRecvBuffer.ReservedSize,
                        SocketFlags.None);
                    // Zero bytes means the peer closed the connection.
                    if (nRecv <= 0)
                    {
                        OnSocketError(null);
                        break;
                    }
                    mLastRecvTime = SafeTime.GetLocalTime();
                    NetworkCollector.Instance().UpdateRecvBytes(nRecv);
                    mRecvBuffer.EndPos += nRecv;
                    while (true)
                    {
                        MemoryStream stream = mRecvBuffer.GetPacket();
                        if (stream == null)
                        {
                            break;
                        }
                        AnalyzeStream(stream);
                        stream.Close();
                    }
                }
                catch (SocketException e)
                {
                    // 10060 leaves the socket open, so the next Connecting call sees it still
                    // connected and receiving resumes after OnRecvTimeOut.
                    if (e.ErrorCode == 10060) //Time out Error,让网络保持与上次一致的状态
                    {
                        mIsTimeOut = true;
                    }
                    else
                    {
                        OnSocketError(e);
                    }
                    break;
                }
                catch (System.Exception e)
                {
                    OnSocketError(e);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs on a socket callback thread. A partial send is continued from the new offset: for a
        /// 1000-byte frame of which 600 bytes went out, Offset becomes 600 and the rest is sent
        /// again.
        /// </summary>
        private void WriteCallBack(IAsyncResult ar)
        {
            SendBuffer sendBuffer = (SendBuffer)ar.AsyncState;
            try
            {
                int nSent = mSocket.EndSend(ar);
                NetworkCollector.Instance().UpdateSendBytes(nSent);
                sendBuffer.Offset += nSent;
                if (sendBuffer.EndPos > sendBuffer.Offset)
                {
                    mSocket.BeginSend(sendBuffer.Buffer, sendBuffer.Offset, sendBuffer.Size,
                        SocketFlags.None, WriteCallBack, sendBuffer);
                }
                else
                {
                    sendBuffer.Completed(0);
                    // Cleared so that if TrySendBuffer throws, the catch doesn't complete this
                    // buffer a second time.
                    sendBuffer = null;
                    mSending = false;
                    TrySendBuffer();
                }
            }
            catch (System.Exception e)
            {
                if (sendBuffer != null)
                {
                    sendBuffer.Completed(-1);
                }
                Debug.Log(e.Message + " Stack:" + e.StackTrace);
            }
        }

        /// <summary>
        /// Each packet is a JSON object whose Command selects the type to build. Unknown commands
        /// and any decode error are logged and the packet is dropped, while the receive loop goes
        /// on.
        /// </summary>
        private void AnalyzeStream(MemoryStream stream)
        {
            if (mQueryClose)
            {
                return;
            }
            try
            {
                org.vxwo.csharp.json.JsonValue o = org.vxwo.csharp.json.JsonReader.Read(StringStream.StreamToString(stream));
                string commandstring = o["Command"].AsString();
                Type type = gMessageMap.GetTypeByName(commandstring);
                if (type == null)
                {
                    Debug.Log("NO message:" + commandstring);
                    return;
                }
                MessageHandler message = (MessageHandler)org.vxwo.csharp.json.JsonWriter.Write(type, o);

                if (message != null)
                {
                    mMessageProxy.PostMessage(message, this);
                }
                else
                {
                    Debug.Log("MessageHandler null");
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " Stack:" + e.StackTrace);
            }

        }

        /// <summary>
        /// Runs on Update's caller. Request timeouts are checked for every open session, but probes
        /// are sent only after a successful login. After more than 3 s without data, a probe goes
        /// out whenever more than 7 s have passed since the last one. The 21st probe in one silence
        /// resets the count and forces a shutdown, which happens more than 140 s after the first
        /// probe. Any received data clears the count.
        /// </summary>
        private void Maintain(float curTime)
        {
            if (mQueryClose)
            {
                return;
            }
            mRequestManager.ReponseTimeoutRequest(curTime);
            if(!IsSuccessed())
            {
                return;
            }
            if (curTime - mLastRecvTime > UPDATE_INTERVAL)
            {
                if (curTime - mLastTestTime > TESTED_INTERVAL)
                {
                    ++mTestCount;
                    mLastTestTime = curTime;
                    Request(new TerritoryMessage.RPC_C2GS_Test());
                    if (mTestCount > RECONNECT_TESTCOUNT)
                    {
                        mTestCount = 0;
                        mLastTestTime = curTime;
                        ActiveSocketError();
                    }
                }
            }
            else
            {
                if (mTestCount > 0)
                {
                    mTestCount = 0;
                    mLastTestTime = curTime;
                }
            }
            
        }

        /// <summary>
        /// Written on the session thread and read in Maintain on Update's thread, hence volatile.
        /// </summary>
        private volatile float mLastRecvTime = 0f;
        private volatile int mTestCount = 0;
        private volatile float mLastTestTime = 0f;
    }
}
#endregion
