// Stand-in for the game client's network layer: requests and pushes go as protobuf-net bytes to the in-process server stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using ProtoMsg;

/// <summary>The server stand-in's answer to one request.</summary>
public class ServerReply
{
    public ResultCode Code;
    public byte[] Data;
}

public static class GameNet
{
    public delegate void NetMsgHandler(ResultCode resultCode, byte[] data);

    public static T Deserialize<T>(byte[] data)
    {
        using (var ms = new MemoryStream(data ?? Array.Empty<byte>()))
            return Serializer.Deserialize<T>(ms);
    }

    /// <summary>A message's protobuf bytes (none for null).</summary>
    public static byte[] ToBytes(object msg)
    {
        using (var ms = new MemoryStream())
        {
            if (msg != null) Serializer.NonGeneric.Serialize(ms, msg);
            return ms.ToArray();
        }
    }

    /// <summary>What a coroutine yields while a request is on its way; done once the reply has arrived.</summary>
    public class xWaitNetHandler : IClientWait
    {
        public ResultCode NetResultCode;
        public byte[] NetData;
        public bool IsDone { get; internal set; }
    }

    public static class Main
    {
        /// <summary>The server stand-in: (module, msgId, message bytes) → reply. Set by the server stand-in.</summary>
        public static Func<int, int, byte[], ServerReply> Server;

        static readonly Dictionary<(int, int), List<NetMsgHandler>> sPushHandlers = new Dictionary<(int, int), List<NetMsgHandler>>();
        static readonly List<Action> sPending = new List<Action>();

        /// <summary>Forgets the push handlers and every reply or push not yet delivered.</summary>
        public static void ResetStandIn()
        {
            sPushHandlers.Clear();
            foreach (var a in sPending) ClientHost.RemoveFrameAction(a);
            sPending.Clear();
        }

        // The stand-in always answers on the next frame, so the timeout never passes.
        public static xWaitNetHandler Request(Enum module, Enum msgId, IExtensible msg, bool request = false, int timeout = 0)
        {
            var wait = new xWaitNetHandler();
            Send(Convert.ToInt32(module), Convert.ToInt32(msgId), msg, (code, data) =>
            {
                wait.NetResultCode = code;
                wait.NetData = data;
                wait.IsDone = true;
            });
            return wait;
        }

        public static void Request(Enum module, Enum msgId, IExtensible msg, NetMsgHandler callback, bool request = false)
        {
            Send(Convert.ToInt32(module), Convert.ToInt32(msgId), msg, callback);
        }

        public static void Request(Enum module, int msgId, IExtensible msg, NetMsgHandler callback, bool request = false)
        {
            Send(Convert.ToInt32(module), msgId, msg, callback);
        }

        /// <summary>Client → server message that gets no answer.</summary>
        public static void Push(Enum module, Enum msgId, IExtensible msg)
        {
            Server?.Invoke(Convert.ToInt32(module), Convert.ToInt32(msgId), ToBytes(msg));
        }

        public static void RegisterPush(Enum module, Enum msgId, NetMsgHandler handler)
        {
            var key = (Convert.ToInt32(module), Convert.ToInt32(msgId));
            if (!sPushHandlers.TryGetValue(key, out var list))
                sPushHandlers[key] = list = new List<NetMsgHandler>();
            list.Add(handler);
        }

        public static void UnregisterPush(Enum module, Enum msgId, NetMsgHandler handler)
        {
            if (sPushHandlers.TryGetValue((Convert.ToInt32(module), Convert.ToInt32(msgId)), out var list))
                list.Remove(handler);
        }

        /// <summary>Server → client push: on the next frame, the handlers registered for (module, msgId) get it with Success.</summary>
        public static void DeliverPush(int module, int msgId, byte[] data)
        {
            NextFrame(() =>
            {
                if (sPushHandlers.TryGetValue((module, msgId), out var list))
                    foreach (var h in list.ToArray())
                        h(ResultCode.Success, data);
            });
        }

        static void Send(int module, int msgId, IExtensible msg, NetMsgHandler callback)
        {
            var reply = Server != null
                ? Server(module, msgId, ToBytes(msg)) ?? new ServerReply { Code = ResultCode.Failed }
                : new ServerReply { Code = ResultCode.NotConnected };
            NextFrame(() => callback?.Invoke(reply.Code, reply.Data ?? Array.Empty<byte>()));
        }

        // Runs the action once, on the next frame of the client's loop, after what was queued before it.
        static void NextFrame(Action action)
        {
            Action once = null;
            once = () =>
            {
                ClientHost.RemoveFrameAction(once);
                sPending.Remove(once);
                action();
            };
            sPending.Add(once);
            ClientHost.AddFrameAction(once);
        }
    }
}

/// <summary>Sub-message ids of the dispatch component, sent as <c>MsgGame_Call_CS.uiMsgID</c>.</summary>
public static class GameNetClient
{
    public enum Msg_Game_ActivityType
    {
        Msg_Game_ActivityType_StartDispatch = 41,
        Msg_Game_ActivityType_CompleteDispatch = 42,
        Msg_Game_ActivityType_GainDispatch = 43,
    }
}

/// <summary>Sub-message ids of the challenge component, sent as <c>MsgGame_Call_CS.uiMsgID</c>.</summary>
public enum MsgDefine
{
    MsgGame_Attack_Copy_CS = 25,
}

public static class PackageHead
{
    /// <summary>Bytes of a packet's head before the message.</summary>
    public const int SizeOf = 12;
}

/// <summary>A client object with coroutines and timed calls on the client's frame loop.</summary>
public class BaseObject
{
    public void StartCoroutine(IEnumerator routine) => ClientHost.StartCoroutine(this, routine);
    public void StopCoroutine(IEnumerator routine) => ClientHost.StopCoroutine(this, routine);
    public void StopAllCoroutines() => ClientHost.StopAllCoroutines(this);
    public void CancelAllInvoke() => ClientHost.CancelInvoke(this, null);

    /// <summary>Closes a UI handler, destroys an engine object, or stops a client object's coroutines and timed calls.</summary>
    public static void Destroy(object obj)
    {
        if (obj is UiHandler handler) handler.Close();
        else if (obj is UnityEngine.Object o) UnityEngine.Object.Destroy(o);
        else if (obj != null) ClientHost.Forget(obj);
    }
}
