/// <summary>
/// Carries the coin total computed for the time spent away from the game.
/// </summary>
public class IdleStats {
	public float coinsGenerated;
}
