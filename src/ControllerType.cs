/// <summary>
/// Kinds of player control; Host gives player 0 PLAYER and player 1 AI.
/// </summary>
public enum ControllerType {
	PLAYER,
	AI,
	NETWORK
}
