// Stand-in for Unity's old networking layer (UNet, UnityEngine.Networking): writers and readers
// that really encode bytes, messages with handlers, and a loopback transport inside the process.
// A message is written to bytes by its Serialize when sent and read back from those bytes by
// Deserialize when delivered, on the next frame (the delivery step runs on Host.OnFrame).
// Each client would keep its own log: what a client's handler logs is prefixed with its
// connection ("Connection 1: "), the name the server gives that player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Messages cross the loopback in the byte layout these writer and reader methods define.
    /// Integers and floats are little-endian, and each UTF-8 string carries a two-byte length
    /// before it, so a MessageBase subclass must read its fields in the order it wrote them.
    /// NetworkHost ties the parts together. StartServer must run before ConnectLocalClient, which
    /// hands out connection IDs from 1. Send and SendToClient serialize the message at once into a
    /// queued envelope. Deliver later finds the handler on the target client or on the server and
    /// wraps the bytes in a NetworkMessage, whose ReadMessage builds a fresh reader on each call.
    /// Reset sets IDs back to 1 and drops every server handler.
    /// </summary>
    public class NetworkWriter
    {
        private readonly MemoryStream m_Stream = new MemoryStream();

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            if (bytes.Length > UInt16.MaxValue)
            {
                throw new ArgumentException("NetworkWriter: string longer than 65535 bytes");
            }
            Write((UInt16)bytes.Length);
            m_Stream.Write(bytes, 0, bytes.Length);
        }

        public void Write(bool value)
        {
            m_Stream.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void Write(UInt16 value)
        {
            m_Stream.WriteByte((byte)(value & 0xFF));
            m_Stream.WriteByte((byte)(value >> 8));
        }

        public void Write(Vector2 value)
        {
            WriteSingle(value.x);
            WriteSingle(value.y);
        }

        /// <summary>
        /// Seven bits a byte, lowest first; the high bit says another byte follows.
        /// </summary>
        public void WritePackedUInt32(UInt32 value)
        {
            // Unlike UNet, whose WritePackedUInt32 writes one byte up to 240 and, above that, a
            // leading byte that gives the length, this stub uses plain seven-bit groups, so bytes
            // packed by one cannot be read by the other. For example, 300 becomes 0xAC then 0x02.
            // ReadPackedUInt32 accepts at most five bytes.
            while (value >= 0x80)
            {
                m_Stream.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            m_Stream.WriteByte((byte)value);
        }

        public byte[] ToArray()
        {
            return m_Stream.ToArray();
        }

        private void WriteSingle(float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            m_Stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class NetworkReader
    {
        private readonly byte[] m_Buffer;
        private int m_Position;

        public NetworkReader(byte[] buffer)
        {
            m_Buffer = buffer ?? new byte[0];
        }

        public string ReadString()
        {
            int length = ReadUInt16();
            Need(length);
            string value = Encoding.UTF8.GetString(m_Buffer, m_Position, length);
            m_Position += length;
            return value;
        }

        public bool ReadBoolean()
        {
            return ReadByte() != 0;
        }

        public UInt16 ReadUInt16()
        {
            int low = ReadByte();
            int high = ReadByte();
            return (UInt16)(low | (high << 8));
        }

        public Vector2 ReadVector2()
        {
            Vector2 value = Vector2.zero;
            value.x = ReadSingle();
            value.y = ReadSingle();
            return value;
        }

        public UInt32 ReadPackedUInt32()
        {
            UInt32 value = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte b = ReadByte();
                value |= (UInt32)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return value;
                }
            }
            throw new InvalidDataException("NetworkReader: packed UInt32 too long");
        }

        private byte ReadByte()
        {
            Need(1);
            return m_Buffer[m_Position++];
        }

        private float ReadSingle()
        {
            Need(4);
            byte[] bytes = new byte[4];
            Array.Copy(m_Buffer, m_Position, bytes, 0, 4);
            m_Position += 4;
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToSingle(bytes, 0);
        }

        private void Need(int count)
        {
            if (m_Position + count > m_Buffer.Length)
            {
                throw new EndOfStreamException("NetworkReader: read past the end of the message");
            }
        }
    }

    public class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer)
        {
        }

        public virtual void Deserialize(NetworkReader reader)
        {
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkMessage
    {
        public NetworkConnection conn;
        private readonly byte[] m_Bytes;

        internal NetworkMessage(NetworkConnection conn, byte[] bytes)
        {
            this.conn = conn;
            m_Bytes = bytes;
        }

        public T ReadMessage<T>() where T : MessageBase, new()
        {
            T message = new T();
            message.Deserialize(new NetworkReader(m_Bytes));
            return message;
        }
    }

    public class NetworkConnection
    {
        public int connectionId;

        internal NetworkConnection(int connectionId)
        {
            this.connectionId = connectionId;
        }

        public override string ToString()
        {
            return "Connection " + connectionId;
        }
    }

    public static class NetworkServer
    {
        internal static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal static bool s_Active;

        /// <summary>
        /// Unlike UNet, which refuses handlers for its reserved system message types, this stub
        /// accepts any msgType and replaces any earlier handler registered for the same one.
        /// </summary>
        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            s_Handlers[msgType] = handler;
        }

        public static void SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            NetworkClient client = NetworkHost.FindClient(connectionId);
            if (client == null)
            {
                Debug.Log("NetworkServer: no connection " + connectionId);
                return;
            }
            NetworkHost.Enqueue(client, msgType, msg);
        }
    }

    public class NetworkClient
    {
        internal readonly NetworkConnection m_Connection;
        internal readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();

        internal NetworkClient(NetworkConnection connection)
        {
            m_Connection = connection;
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            m_Handlers[msgType] = handler;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (!NetworkServer.s_Active || NetworkHost.FindClient(m_Connection.connectionId) != this)
            {
                return false;
            }
            NetworkHost.Enqueue(null, msgType, msg, m_Connection);
            return true;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public NetworkClient client;
    }

    // ---------------------------------------------------------------------------------------
    // Host side (stand-in only): start the server with its scene object, connect local clients
    // with their player objects, deliver queued messages once a frame, reset between tests.
    // ---------------------------------------------------------------------------------------
    public static class NetworkHost
    {
        private class Envelope
        {
            public int Frame;
            public NetworkClient ToClient; // null: to the server
            public NetworkConnection From;
            public short MsgType;
            public byte[] Bytes;
        }

        private static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();
        private static readonly List<Envelope> s_Queue = new List<Envelope>();
        private static int s_NextConnectionId = 1;
        private static bool s_Subscribed;

        /// <summary>
        /// Makes the NetworkManager if there is none, starts the loopback delivery and calls
        /// OnStartServer on the server's scene object.
        /// </summary>
        public static void StartServer(NetworkBehaviour sceneObject)
        {
            if (NetworkManager.singleton == null)
            {
                NetworkManager.singleton = new GameObject("NetworkManager").AddComponent<NetworkManager>();
            }
            if (!s_Subscribed)
            {
                Host.OnFrame += Deliver;
                s_Subscribed = true;
            }
            NetworkServer.s_Active = true;
            if (sceneObject != null)
            {
                sceneObject.OnStartServer();
            }
        }

        /// <summary>
        /// Connects a new local client to the server and makes the given object its local player:
        /// NetworkManager.singleton.client is that client while OnStartLocalPlayer runs.
        /// </summary>
        public static NetworkClient ConnectLocalClient(NetworkBehaviour player)
        {
            if (!NetworkServer.s_Active)
            {
                throw new InvalidOperationException("NetworkHost: start the server first");
            }
            NetworkClient client = new NetworkClient(new NetworkConnection(s_NextConnectionId++));
            s_Clients.Add(client);
            NetworkManager.singleton.client = client;
            if (player != null)
            {
                player.OnStartLocalPlayer();
            }
            return client;
        }

        /// <summary>
        /// Stops the server, drops clients, handlers and queued messages.
        /// </summary>
        public static void Reset()
        {
            if (s_Subscribed)
            {
                Host.OnFrame -= Deliver;
                s_Subscribed = false;
            }
            NetworkServer.s_Handlers.Clear();
            NetworkServer.s_Active = false;
            s_Clients.Clear();
            s_Queue.Clear();
            s_NextConnectionId = 1;
            if (NetworkManager.singleton != null)
            {
                Object.Destroy(NetworkManager.singleton.gameObject);
            }
            NetworkManager.singleton = null;
        }

        private class PrefixWriter : TextWriter
        {
            private readonly TextWriter m_Log;
            private readonly string m_Prefix;

            public PrefixWriter(TextWriter log, string prefix)
            {
                m_Log = log;
                m_Prefix = prefix;
            }

            public override Encoding Encoding => m_Log.Encoding;

            public override void Write(char value)
            {
                m_Log.Write(value);
            }

            public override void WriteLine(string value)
            {
                m_Log.WriteLine(m_Prefix + value);
            }
        }

        internal static NetworkClient FindClient(int connectionId)
        {
            foreach (NetworkClient client in s_Clients)
            {
                if (client.m_Connection.connectionId == connectionId)
                {
                    return client;
                }
            }
            return null;
        }

        internal static void Enqueue(NetworkClient toClient, short msgType, MessageBase msg, NetworkConnection from = null)
        {
            NetworkWriter writer = new NetworkWriter();
            if (msg != null)
            {
                msg.Serialize(writer);
            }
            s_Queue.Add(new Envelope
            {
                Frame = Time.frameCount,
                ToClient = toClient,
                From = from ?? (toClient != null ? toClient.m_Connection : null),
                MsgType = msgType,
                Bytes = writer.ToArray()
            });
        }

        // Runs once a frame, after the updates; delivers, in the order sent, what was sent before
        // this frame began. What is sent in this frame, by handlers too, waits for the next one.
        private static void Deliver()
        {
            int frame = Time.frameCount;
            while (s_Queue.Count > 0 && s_Queue[0].Frame != frame)
            {
                Envelope envelope = s_Queue[0];
                s_Queue.RemoveAt(0);
                Dictionary<short, NetworkMessageDelegate> handlers = envelope.ToClient != null
                    ? envelope.ToClient.m_Handlers : NetworkServer.s_Handlers;
                NetworkMessageDelegate handler;
                if (handlers.TryGetValue(envelope.MsgType, out handler))
                {
                    TextWriter log = Console.Out;
                    if (envelope.ToClient != null)
                    {
                        Console.SetOut(new PrefixWriter(log, envelope.ToClient.m_Connection + ": "));
                    }
                    try
                    {
                        handler(new NetworkMessage(envelope.From, envelope.Bytes));
                    }
                    finally
                    {
                        Console.SetOut(log);
                    }
                }
                else
                {
                    Debug.Log("Unknown message ID " + envelope.MsgType + " on " + envelope.From);
                }
            }
        }
    }
}
