using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A stand-in for an enemy that walks its route ahead of time, so a projectile can aim where the
/// enemy will be.
/// </summary>
public class GhostEnemy : MonoBehaviour {
	Enemy enemy;
	Pathfinding_Path path;
	int pathID;
	float speed;

	/// <summary>
	/// The enemy's lane comes along through enemy.ApplyScale.
	/// </summary>
	public void ExtractStats(Enemy enemy) {
		this.enemy = enemy;
		path = enemy.path;
		pathID = enemy.pathID;
		speed = enemy.Speed;
	}

	/// <summary>
	/// Walks the route as Enemy.UpdateMovement does, one step per 1/60 s, leaves this object there
	/// and destroys it at the end of the frame.
	/// </summary>
	public void GetPositionInSeconds(float seconds) {
		List<Node> nodes = path.GetPathNodes();
		Vector2 pos = transform.localPosition;

		for (int frame = 0; frame < seconds * 60 && pathID < nodes.Count; frame++) {
			Vector2 target = enemy.ApplyScale(nodes[pathID].gridX, nodes[pathID].gridY);

			// A node within 30 units is reached, and that frame does not move.
			if (Mathf.Abs(target.x - pos.x) + Mathf.Abs(target.y - pos.y) < 30) {
				pathID++;
				continue;
			}

			pos.x = Utils_ValueTween.TweenValue(pos.x, target.x, speed, false);
			pos.y = Utils_ValueTween.TweenValue(pos.y, target.y, speed, false);
		}

		transform.localPosition = pos;
		Destroy(gameObject);
	}
}
