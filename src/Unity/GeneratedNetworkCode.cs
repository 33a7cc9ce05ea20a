/*
 * Writes and reads the networked player, tile, player-state, pool and board structs with UNet's
 * NetworkWriter and NetworkReader. Each writer has a matching reader that takes the same fields in
 * the same order. Arrays carry a UInt16 count prefix; a null array is written as count 0 and read
 * back as an empty array. Integers travel as packed uint32 and are cast back to int. Composite
 * states call the element methods in turn: board state, then the tile array, then each tile.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Unity;

namespace Unity
{
    public class GeneratedNetworkCode
    {

        public static void _WriteNetworkedPlayer_None(NetworkWriter writer, NetworkedPlayer value)
        {
            // An unchecked cast keeps the bits, so a negative score comes back the same after the
            // int cast on read: −1 is sent as 4294967295 and read back as −1.
            writer.WritePackedUInt32((uint)value.Score);
            writer.Write(value.Name);
        }

        public static void _WriteNetworkedTile_None(NetworkWriter writer, NetworkedTile value)
        {
            // Field order (ModelId, Power, BoardPosition, TimeUntilDie) must match
            // _ReadNetworkedTile_None.
            writer.WritePackedUInt32((uint)value.ModelId);
            writer.WritePackedUInt32((uint)value.Power);
            // The Vector2 is written as two floats, while the other fields are packed integers.
            writer.Write(value.BoardPosition);
            writer.WritePackedUInt32((uint)value.TimeUntilDie);
        }

        public static void _WriteArrayNetworkedTile_None(NetworkWriter writer, NetworkedTile[] value)
        {
            if (value == null)
            {
                // Null and empty arrays both encode as a single count of 0.
                writer.Write((UInt16)0);
                return;
            }
            UInt16 num = (UInt16)value.Length;
            writer.Write(num);
            for (UInt16 i = 0; i < value.Length; i += 1)
            {
                GeneratedNetworkCode._WriteNetworkedTile_None(writer, value[i]);
            }
        }

        public static void _WriteNetworkedPlayerState_None(NetworkWriter writer, NetworkedPlayerState value)
        {
            // Player comes first and the board second, the order _ReadNetworkedPlayerState_None
            // reads them in.
            GeneratedNetworkCode._WriteNetworkedPlayer_None(writer, value.Player);
            GeneratedNetworkCode._WriteArrayNetworkedTile_None(writer, value.Board);
        }

        /// <summary>
        /// Same layout as the tile array: a UInt16 count, then one packed value per element.
        /// </summary>
        public static void _WriteArrayInt32_None(NetworkWriter writer, Int32[] value)
        {
            if (value == null)
            {
                writer.Write((UInt16)0);
                return;
            }
            UInt16 num = (UInt16)value.Length;
            writer.Write(num);
            for (UInt16 i = 0; i < value.Length; i += 1)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        public static void _WriteNetworkedPoolTileState_None(NetworkWriter writer, NetworkedPoolTileState value)
        {
            GeneratedNetworkCode._WriteArrayInt32_None(writer, value.PoolTileIds);
        }

        /// <summary>
        /// The layout matches _WriteArrayNetworkedTile_None, so board state is read back with
        /// _ReadArrayNetworkedTile_None.
        /// </summary>
        public static void _WriteBoardArrayNetworkedTile_None(NetworkWriter writer, NetworkedTile[] value)
        {
            if (value == null)
            {
                writer.Write((UInt16)0);
                return;
            }
            UInt16 num = (UInt16)value.Length;
            writer.Write(num);
            for (UInt16 i = 0; i < value.Length; i += 1)
            {
                GeneratedNetworkCode._WriteNetworkedTile_None(writer, value[i]);
            }
        }

        public static void _WriteNetworkedBoardState_None(NetworkWriter writer, NetworkedBoardState value)
        {
            GeneratedNetworkCode._WriteBoardArrayNetworkedTile_None(writer, value.Board);
        }

        public static NetworkedPlayer _ReadNetworkedPlayer_None(NetworkReader reader)
        {
            return new NetworkedPlayer
            {
                Score = (int)reader.ReadPackedUInt32(), 
                Name = reader.ReadString()
            };
        }

        public static NetworkedTile _ReadNetworkedTile_None(NetworkReader reader)
        {
            return new NetworkedTile
            {
                ModelId = (int)reader.ReadPackedUInt32(), 
                Power = (int)reader.ReadPackedUInt32(), 
                BoardPosition = reader.ReadVector2(), 
                TimeUntilDie = (int)reader.ReadPackedUInt32()
            };
        }

        public static NetworkedTile[] _ReadArrayNetworkedTile_None(NetworkReader reader)
        {
            // Reads the UInt16 prefix that the array writers put first.
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                // A zero count yields a new empty array, so callers never get null back.
                return new NetworkedTile[0];
            }
            NetworkedTile[] value = new NetworkedTile[count];
            for (int i = 0; i < count; i += 1)
            {
                // Each element consumes the four tile fields in turn, so the element count must
                // match what was written.
                value[i] = GeneratedNetworkCode._ReadNetworkedTile_None(reader);
            }
            return value;
        }

        public static NetworkedPlayerState _ReadNetworkedPlayerState_None(NetworkReader reader)
        {
            return new NetworkedPlayerState
            {
                Player = GeneratedNetworkCode._ReadNetworkedPlayer_None(reader), 
                Board = GeneratedNetworkCode._ReadArrayNetworkedTile_None(reader) 
            };
        }

        public static Int32[] _ReadArrayInt32_None(NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new Int32[0];
            }
            Int32[] value = new Int32[count];
            for (int i = 0; i < count; i += 1)
            {
                // Packed values are cast back to int, restoring negative numbers written by the
                // unchecked cast.
                value[i] = (int)reader.ReadPackedUInt32();
            }
            return value;
        }

        public static NetworkedPoolTileState _ReadNetworkedPoolTileState_None(NetworkReader reader)
        {
            return new NetworkedPoolTileState
            {
                PoolTileIds = GeneratedNetworkCode._ReadArrayInt32_None(reader) 
            };
        }

        public static NetworkedBoardState _ReadNetworkedBoardState_None(NetworkReader reader)
        {
            return new NetworkedBoardState
            {
                Board = GeneratedNetworkCode._ReadArrayNetworkedTile_None(reader) 
            };
        }
    }
}
