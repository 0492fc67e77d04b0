// Stand-in for the game client: the friend system's invitation data that FriendManager holds.
using System;
using System.Collections.Generic;
using ProtoMsg;

/// <summary>
/// Invitation settings: the level from which the own code can be shared, and the rule text key.
/// </summary>
public class FriendInvitationData
{
    public int Old;
    public string Description = string.Empty;
}

/// <summary>
/// One reward tier: invitees must reach Condition, and Price is the tier's value.
/// </summary>
public class FriendInvitationGoodsData
{
    public uint Condition;
    public uint Price;
}

/// <summary>
/// A reward tier with how often it was reached (num) and how often it was gained (gainedNum).
/// </summary>
public class FriendInvitationGoods
{
    public FriendInvitationGoodsData Data = new FriendInvitationGoodsData();
    public int num;
    public int gainedNum;
}

/// <summary>
/// The player's friend invitation, held by FriendManager: both codes, how often the own code
/// was used, and the reward tiers for new and old players. OnFresh runs on every Refresh.
/// </summary>
public class FriendInvitation
{
    public FriendInvitationData Data = new FriendInvitationData();
    public List<FriendInvitationGoods> NewGoods = new List<FriendInvitationGoods>();
    public List<FriendInvitationGoods> OldGoods = new List<FriendInvitationGoods>();
    public int CodeUseCount;
    public bool UseCode;
    public string SelfCode = string.Empty;
    public string OtherCode = string.Empty;
    public EInviteCodeAwardType type;
    public Action OnFresh;

    /// <summary>The reward tiers come from the client's table (data/tables/TableFriendInvitation.json; Old marks an inviter's tier);
    /// the row with a Description holds the settings (Level is Data.Old).</summary>
    public FriendInvitation()
    {
        foreach (var row in TableLoader.Rows<TierRow>("TableFriendInvitation"))
            if (row.Description != null)
                Data = new FriendInvitationData { Old = row.Level, Description = row.Description };
            else
                (row.Old ? OldGoods : NewGoods).Add(new FriendInvitationGoods { Data = { Condition = row.Condition, Price = row.Price } });
    }

    class TierRow { public bool Old; public uint Condition, Price; public int Level; public string Description; }

    public void Refresh()
    {
        if (OnFresh != null)
        {
            OnFresh();
        }
    }

    /// <summary>
    /// Tiers reached more often than gained count once each.
    /// </summary>
    public int GetBonusCount()
    {
        return NewGoods.FindAll(g => g.num > g.gainedNum).Count + OldGoods.FindAll(g => g.num > g.gainedNum).Count;
    }
}
