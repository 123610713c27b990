/// <summary>
/// Defines quest progress data: QuestFinished carries a finished quest's key, and the three
/// protobuf contracts record quest state, task counts and links between quests and triggers.
/// </summary>
public class QuestFinished  
{
	public string QuestKey;
}

[ProtoBuf.ProtoContract()]
public class QuestRecord  
{
	/// <summary>
	/// Protobuf tag numbers identify fields in serialized data, so changing them breaks reading
	/// existing records.
	/// </summary>
	[ProtoBuf.ProtoMember(1)]
	public string questKey;
	[ProtoBuf.ProtoMember(2)]
	public int state;
	[ProtoBuf.ProtoMember(3)]
	public int isBrowsed;		//是否被浏览过
}

[ProtoBuf.ProtoContract()]
public class TaskRecord  
{
	[ProtoBuf.ProtoMember(1)]
	public string QuestKey;
	[ProtoBuf.ProtoMember(2)]
	public int TaskIndex;
	[ProtoBuf.ProtoMember(3)]
	public int CurCount;
	[ProtoBuf.ProtoMember(4)]
	public Task TaskInfo;
}

[ProtoBuf.ProtoContract()]
public class QuestTrigger  
{
	[ProtoBuf.ProtoMember(1)]
	public string questKey;
	[ProtoBuf.ProtoMember(2)]
	public string triggerKey;
}
