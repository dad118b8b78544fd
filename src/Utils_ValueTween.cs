using UnityEngine;

/// <summary>
/// Frame-rate independent steps. Speeds are per frame at 60 fps and are scaled by 60 * deltaTime.
/// </summary>
public static class Utils_ValueTween {
	/// <summary>
	/// Moves fromValue toward toValue by speed, or with ratioSpeed by that share of the distance left,
	/// never past toValue.
	/// </summary>
	public static float TweenValue(float fromValue, float toValue, float speed, bool ratioSpeed = false) {
		float step = speed * 60f * Time.deltaTime;
		float distance = toValue - fromValue;

		if (ratioSpeed)
			step *= Mathf.Abs(distance);

		if (Mathf.Abs(distance) <= step)
			return toValue;

		return (distance > 0) ? fromValue + step : fromValue - step;
	}

	/// <summary>
	/// The z rotation that faces target from fromPos, reached from current by at most speed degrees a
	/// frame at 60 fps.
	/// </summary>
	public static Quaternion RotateTo(Vector3 fromPos, Quaternion current, Vector3 target, float speed) {
		float angle = Mathf.Atan2(target.y - fromPos.y, target.x - fromPos.x) * Mathf.Rad2Deg;
		return Quaternion.RotateTowards(current, Quaternion.AngleAxis(angle, Vector3.forward), speed * 60f * Time.deltaTime);
	}

	public static Vector3 RotateToEulers(Vector3 fromPos, Quaternion current, Vector3 target, float speed) {
		return RotateTo(fromPos, current, target, speed).eulerAngles;
	}

	/// <summary>
	/// Splits maxSpeed over x and y in proportion to the distances, so x plus y equals maxSpeed.
	/// </summary>
	public static Vector2 GetSpeedRatio(float differenceX, float differenceY, float maxSpeed) {
		float x = 0;
		float y = 0;
		float totalDifference = differenceX + differenceY;

		if (Mathf.Max(differenceX, differenceY) == differenceX) {
			x = differenceX / totalDifference;
			y = 1 - x;
		} else {
			y = differenceY / totalDifference;
			x = 1 - y;
		}

		return new Vector2(x * maxSpeed, y * maxSpeed);
	}
}
