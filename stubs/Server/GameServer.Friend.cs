// Stand-in for the game's server: friends, gifts and mail requests.
using System;
using System.Collections.Generic;

public partial class GameServer
{
	/// <summary>
	/// The helpers 5/254 lists: the assists that aren't friends (UI_Assist adds the friends itself).
	/// </summary>
	private static List<uint> Helpers(TServerAccount account)
	{
		return account.Assists.FindAll(c => !account.Friends.Contains(c));
	}

	/// <summary>
	/// Helpers offered for a stage, in UI_Assist's order: the 5/254 helpers, then the friends.
	/// </summary>
	private List<TPlayerInfo> AssistList(TServerAccount account)
	{
		List<uint> cardIDs = Helpers(account);
		cardIDs.AddRange(account.Friends);
		return Players(cardIDs);
	}

	/// <summary>
	/// 5/255: friends, sent requests, received requests (compressed).
	/// </summary>
	private void PushFriends(TServerSession session)
	{
		TServerAccount account = session.Account;
		PacketData data = new PacketData();
		PushPlayers(data, Players(account.Friends));
		PushPlayers(data, Players(account.ApplyList));
		PushPlayers(data, Players(account.CheckList));
		data.Compress();
		Push(session, 5, 255, data);
	}

	private TFriendGiveMeGift GiveMeGift(TServerGift gift)
	{
		TFriendGiveMeGift data = new TFriendGiveMeGift();
		data.Info = FindPlayer(gift.From) ?? new TPlayerInfo { CardID = gift.From };
		data.GiftID = gift.GiftID;
		data.SaveIndex = gift.SaveIndex;
		return data;
	}

	/// <summary>
	/// Search: u32 card ID (the player's own card too; the client refuses to add itself).
	/// </summary>
	private void Protocol_005_001(TServerSession session, PacketData data)
	{
		uint cardID = data.GetUInt();
		TPlayerInfo info = FindPlayer(cardID);
		if (info == null)
		{
			Reply(session, 5, 1, Result(EProtocolResult.ERR_Friend_ManID));
			return;
		}
		PacketData reply = Result(EProtocolResult.Success);
		reply.PushType(info);
		Reply(session, 5, 1, reply);
	}

	/// <summary>
	/// Friend request: u32 card ID. It joins the apply list (and the other role's check list).
	/// </summary>
	private void Protocol_005_002(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		uint cardID = data.GetUInt();
		TPlayerInfo info = FindPlayer(cardID);
		EProtocolResult result = EProtocolResult.Success;
		if (info == null)
			result = EProtocolResult.ERR_Friend_ManID;
		else if (cardID == account.Role.CardId)
			result = EProtocolResult.ERR_Friend_ApplySelf;
		else if (account.Friends.Contains(cardID))
			result = EProtocolResult.ERR_Friend_AlreadyFriend;
		else if (account.ApplyList.Contains(cardID))
			result = EProtocolResult.ERR_Friend_AlreadyInvite;
		else if (account.CheckList.Contains(cardID))
			result = EProtocolResult.ERR_Friend_AlreadyBeInvite;
		if (result != EProtocolResult.Success)
		{
			Reply(session, 5, 2, Result(result));
			return;
		}
		account.ApplyList.Add(cardID);
		TServerAccount other = FindAccountByCard(cardID);
		if (other != null && !other.CheckList.Contains(account.Role.CardId))
			other.CheckList.Add(account.Role.CardId);
		PacketData reply = Result(EProtocolResult.Success);
		reply.PushType(info);
		Reply(session, 5, 2, reply);
	}

	/// <summary>
	/// Answer a received request: u32 card ID, bool accept. Accepted: 5/252 (new friend); refused:
	/// 5/5 (request gone).
	/// </summary>
	private void Protocol_005_004(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		uint cardID = data.GetUInt();
		bool accept = data.GetBool();
		if (!account.CheckList.Remove(cardID))
		{
			Reply(session, 5, 4, Result(EProtocolResult.ERR_Friend_ManID));
			return;
		}
		TServerAccount other = FindAccountByCard(cardID);
		if (other != null)
			other.ApplyList.Remove(account.Role.CardId);
		PacketData push = new PacketData();
		if (accept)
		{
			account.Friends.Add(cardID);
			if (other != null && !other.Friends.Contains(account.Role.CardId))
				other.Friends.Add(account.Role.CardId);
			push.PushType(FindPlayer(cardID) ?? new TPlayerInfo { CardID = cardID });
			Push(session, 5, 252, push);
		}
		else
		{
			push.Push(cardID);
			Push(session, 5, 5, push);
		}
		Reply(session, 5, 4, Result(EProtocolResult.Success));
	}

	/// <summary>
	/// Delete a friend: u32 card ID; 5/253 removes it on the client.
	/// </summary>
	private void Protocol_005_006(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		uint cardID = data.GetUInt();
		if (!account.Friends.Remove(cardID))
		{
			Reply(session, 5, 6, Result(EProtocolResult.ERR_Friend_ManID));
			return;
		}
		TServerAccount other = FindAccountByCard(cardID);
		if (other != null)
			other.Friends.Remove(account.Role.CardId);
		PacketData push = new PacketData();
		push.Push(cardID);
		Push(session, 5, 253, push);
		Reply(session, 5, 6, Result(EProtocolResult.Success));
	}

	/// <summary>
	/// Wanted gifts: u8, u8.
	/// </summary>
	private void Protocol_005_008(TServerSession session, PacketData data)
	{
		session.Account.Role.WantGift[0] = data.GetByte();
		session.Account.Role.WantGift[1] = data.GetByte();
		Reply(session, 5, 8, Result(EProtocolResult.Success));
	}

	/// <summary>
	/// Give gifts: u8 n, n × (u32 card ID, u8 gift ID). One reply per recipient; a recipient who is
	/// no friend, or was already given one today, fails with its card ID.
	/// </summary>
	private void Protocol_005_009(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		int count = data.GetByte();
		for (int i = 0; i < count; i++)
		{
			uint cardID = data.GetUInt();
			byte giftID = data.GetByte();
			if (!account.Friends.Contains(cardID) || account.SentGift.Contains(cardID))
			{
				PacketData fail = Result(EProtocolResult.ERR_Gift_Null);
				fail.Push(cardID);
				Reply(session, 5, 9, fail);
				continue;
			}
			account.SentGift.Add(cardID);
			TServerAccount other = FindAccountByCard(cardID);
			if (other != null)
			{
				byte saveIndex = 0;
				while (other.Gifts.Exists(g => g.SaveIndex == saveIndex))
					saveIndex++;
				other.Gifts.Add(new TServerGift { From = account.Role.CardId, GiftID = giftID, SaveIndex = saveIndex });
			}
			Reply(session, 5, 9, Result(EProtocolResult.Success));
		}
	}

	/// <summary>
	/// Collect gifts: u8 1 (all) or u8 2, u8 SaveIndex (one). Each collected gift grants its Gift
	/// row's Kind/Num; a gift whose warrior finds no free bag slot stays (ERR_WarriorSpace, with the
	/// SaveIndexes still pending when collecting all).
	/// </summary>
	private void Protocol_005_010(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		Newtonsoft.Json.Linq.JObject giftTable = LoadTable("Gift");
		byte kind = data.GetByte();
		PacketData reply = new PacketData();
		reply.Push(kind);
		if (kind == 1)
		{
			account.Gifts.RemoveAll(g => GrantGift(session, giftTable, g));
			reply.Push(account.Gifts.Count == 0 ? (byte)EProtocolResult.Success : (byte)EProtocolResult.ERR_WarriorSpace);
			if (account.Gifts.Count > 0)
			{
				reply.Push((byte)account.Gifts.Count);
				foreach (TServerGift gift in account.Gifts)
					reply.Push(gift.SaveIndex);
			}
		}
		else
		{
			byte saveIndex = data.GetByte();
			TServerGift gift = account.Gifts.Find(g => g.SaveIndex == saveIndex);
			EProtocolResult result = gift == null ? EProtocolResult.ERR_Gift_Null : EProtocolResult.Success;
			if (gift != null && !GrantGift(session, giftTable, gift))
				result = EProtocolResult.ERR_WarriorSpace;
			if (result == EProtocolResult.Success)
				account.Gifts.Remove(gift);
			reply.Push((byte)result);
			reply.Push(saveIndex);
		}
		Reply(session, 5, 10, reply);
	}

	/// <summary>
	/// Grants a gift's Gift row (Kind/Num); false when its warrior finds no free bag slot.
	/// </summary>
	private bool GrantGift(TServerSession session, Newtonsoft.Json.Linq.JObject giftTable, TServerGift gift)
	{
		Newtonsoft.Json.Linq.JToken row = giftTable[gift.GiftID.ToString()];
		return row == null || GrantAward(session, (EAward)(int)row["Kind"], (uint)row["Num"]);
	}

	/// <summary>
	/// Claim a mail: u8 SaveIndex. The mail's AwardKind/Value is granted.
	/// </summary>
	private void Protocol_005_011(TServerSession session, PacketData data)
	{
		byte saveIndex = data.GetByte();
		TMailInfo mail = session.Account.Mails.Find(m => m.SaveIndex == saveIndex);
		if (mail == null || mail.State)
		{
			Reply(session, 5, 11, Result(EProtocolResult.ERR_Fail));
			return;
		}
		if (!GrantAward(session, (EAward)mail.AwardKind, mail.Value))
		{
			Reply(session, 5, 11, Result(EProtocolResult.ERR_WarriorSpace));
			return;
		}
		mail.State = true;
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push(saveIndex);
		Reply(session, 5, 11, reply);
	}

	/// <summary>
	/// Delete mails: u8 n, n × u8 SaveIndex.
	/// </summary>
	private void Protocol_005_012(TServerSession session, PacketData data)
	{
		int count = data.GetByte();
		for (int i = 0; i < count; i++)
		{
			byte saveIndex = data.GetByte();
			session.Account.Mails.RemoveAll(m => m.SaveIndex == saveIndex);
		}
		Reply(session, 5, 12, Result(EProtocolResult.Success));
	}
}
