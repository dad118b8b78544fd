/*
 * Trait name strings that enemies keep in their trait list.
 */
using UnityEngine;

namespace EnemyExtensions {
public class EnemyTraits {
	/// <summary>
	/// Added by Enemy.SetupClass when isFlying is true.
	/// </summary>
	public static string FLYING = "FLYING";
	public static string GROUNDED = "GROUNDED";
}
}
