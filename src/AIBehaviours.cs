/// <summary>
/// Named modes of AI behaviour, one of which is random play.
/// </summary>
public enum AIBehaviours {
	Randomly,
	Normal,
	NormalWithThird
}
