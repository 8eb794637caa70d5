/// <summary>
/// The round's score and the banked total, shared by the scripts.
/// </summary>
public static class StaticUserData {

	public static int score;
	public static int total_score;
}
