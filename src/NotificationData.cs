using System;
using System.Collections.Generic;

/// <summary>
/// Saved names of the shop items that have already been notified.
/// </summary>
[Serializable]
public class NotificationData {
  public List<string> notifiedItems = new List<string>();
}
