using UnityEngine;

namespace EvvaVo2 {
	/// <summary>
	/// Keeps the art quality in use: "SD" by default, "HD" on devices with large textures.
	/// </summary>
	public class QualityManager : MonoBehaviour {
		public string quality = string.Empty;

		public void ChangeQuality(string qualityID) {
			quality = qualityID;
			Debug.Log("Quality " + quality);
		}

		public void SetAllQuality(string qualityID) {
			ChangeQuality(qualityID);
		}
	}
}
