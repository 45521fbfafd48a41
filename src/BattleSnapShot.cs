using System.Collections.Generic;

/// <summary>
/// State of a battle in progress, kept so an interrupted battle can be resumed: the quest and its
/// round, the helper, each pawn of the party and the end-of-battle drops.
/// </summary>
public class BattleSnapShot {

	public int areaId;
	public int questId;
	public bool isEvent;
	public int partyId;
	public int currentBattle;

	public FriendHelperState helperState = new FriendHelperState();
	public List<PawnState> pawnStates = new List<PawnState>();
	public EndOfBattleRewardState rewardState = new EndOfBattleRewardState();

	/// <summary>
	/// Field order here is the file format; DeserializeData reads the same types in the same order.
	/// </summary>
	public void SerializeData(ES2Writer writer) {
		writer.Write(areaId);
		writer.Write(questId);
		writer.Write(isEvent);
		writer.Write(partyId);
		writer.Write(currentBattle);
		helperState.SerializeData(writer);
		// Count is written first so the reader knows how many pawn states follow.
		writer.Write(pawnStates.Count);
		for (int i = 0; i < pawnStates.Count; i++) {
			pawnStates[i].SerializeData(writer);
		}
		rewardState.SerializeData(writer);
	}

	public void DeserializeData(ES2Reader reader) {
		areaId = reader.Read<int>();
		questId = reader.Read<int>();
		isEvent = reader.Read<bool>();
		partyId = reader.Read<int>();
		currentBattle = reader.Read<int>();
		helperState.DeserializeData(reader);
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++) {
			PawnState state = new PawnState();
			state.DeserializeData(reader);
			pawnStates.Add(state);
		}
		rewardState.DeserializeData(reader);
	}
}
