/*
 * Reports the largest texture size the device supports, read from SystemInfo.
 */
using UnityEngine;

namespace EvvaVo2 {
	public static class DeviceUtils {
		public static int GetMaxTextureSize() {
			return SystemInfo.maxTextureSize;
		}
	}
}
