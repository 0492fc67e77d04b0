// Stand-in for the game client: protocol classes (protobuf-net contracts) — shared messages (items, start times, rank rows).
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoMsg
{
    [ProtoContract] public class Activity_DropItemInCenter { [ProtoMember(1)] public uint uiCount; [ProtoMember(2)] public uint uiId; }
    [ProtoContract] public class Activity_Fundation
    {
        [ProtoMember(1)] public bool bBought;
        [ProtoMember(2)] public long llBoughtTimestamp;
        [ProtoMember(3)] public uint uiId;
        [ProtoMember(4)] public uint uiTotalCount;
        [ProtoMember(5)] public List<uint> vecGained = new List<uint>();
    }
    [ProtoContract] public class Activity_StartTime
    {
        [ProtoMember(1)] public string strDate;
        [ProtoMember(2)] public string strSvrTime;
        [ProtoMember(3)] public string strTime;
        [ProtoMember(4)] public uint uiDuration;
        [ProtoMember(5)] public uint uiId;
        [ProtoMember(6)] public uint uiLastDay;
        [ProtoMember(7)] public uint uiScreen;
        [ProtoMember(8)] public uint uiServerType;
        [ProtoMember(9)] public uint uiTimeRule;
        [ProtoMember(10)] public uint uiType;
    }
    [ProtoContract] public class Item { [ProtoMember(1)] public uint uiCount; [ProtoMember(2)] public uint uiId; }
    [ProtoContract] public class PlayerRankData
    {
        [ProtoMember(1)] public uint arena_level;
        [ProtoMember(2)] public uint arena_score;
        [ProtoMember(3)] public uint arena_type;
        [ProtoMember(4)] public PlayerRankData_Form form;
        [ProtoMember(5)] public int level;
        [ProtoMember(6)] public string name;
        [ProtoMember(7)] public uint rank;
    }
    [ProtoContract] public class PlayerRankData_Form { [ProtoMember(1)] public uint background; [ProtoMember(2)] public uint portrait; }
}
