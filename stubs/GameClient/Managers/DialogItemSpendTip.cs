// Stand-in for the game client: the spend-confirm dialog that ItemManager.UseItemSpendTip opens
// (nodes: "Content", "Cost", "Props", "BtnOk", "BtnCancel").
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoMsg;

public class DialogItemSpendTip : WidgetHandler
{
    public class TipData
    {
        public string Message, Cost, Props;
        public Action Ok, Cancel;
    }

    [UiBind("Content")] UIText mContent;
    [UiBind("Cost")] UIText mCost;
    [UiBind("Props")] UIText mProps;
    [UiBind("BtnOk")] UIBtn mOk;
    [UiBind("BtnCancel")] UIBtn mCancel;

    /// <summary>"name xN, ..." with the item names of TEXT ("PROP_NAME_id").</summary>
    public static string Describe(List<Item> items) =>
        items == null ? "" : string.Join(", ", items.Select(i => TEXT.Get("PROP_NAME_" + i.uiId) + " x" + i.uiCount));

    protected override void OnStart()
    {
        var data = (TipData)mParam;
        mContent.text = data.Message;
        mCost.text = data.Cost;
        mProps.text = data.Props;
        mOk.OnClick = btn => { Close(); data.Ok?.Invoke(); };
        mCancel.OnClick = btn => { Close(); data.Cancel?.Invoke(); };
    }
}
