/// <summary>
/// Static slot for one SequenceMatchesData, null until something sets it.
/// </summary>
public static class SeqData
{
	public static SequenceMatchesData sequence = null;
}
